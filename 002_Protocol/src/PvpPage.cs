/*
 * Builds the hidden PvP page and its two sub-pages in Init, which must run before any other call
 * because every field is created there. Activate sends four requests whose replies return through
 * OnGameEvent: target and ranking replies refill their scrolls from target nodes, and the week
 * prize reply refills the reward scroll. A click on a target row sends pvp_battle_start. Its reply
 * hides the page and hands the reply document to the battle page. Update and LateUpdate only
 * forward to the sub-pages.
 */
using UnityEngine;
using System.Xml;

/// <summary>
/// The PvP page opened from the lobby: the targets (a click starts a battle), the rankings and the
/// week rewards. It holds the battle replay and its result screen: a started battle hides the page
/// and plays, the result's OK brings the page back.
/// </summary>
public class PvpPage : BasePage
{
	public PvpBattlePage _pvpBattlePage;
	public PvpBattleResultPage _pvpBattleResultPage;

	private GameObject _pageGo;
	private VerticalScroll _targetScroll;
	private VerticalScroll _rankScroll;
	private VerticalScroll _rewardScroll;

	public override string GetPageName()
	{
		return "PvpPage";
	}

	public GameObject GetPageGo()
	{
		return _pageGo;
	}

	/// <summary>
	/// PvP battles are fought with the first team.
	/// </summary>
	public TeamData.Team GetSelectTeam()
	{
		// An empty team list makes this indexer throw ArgumentOutOfRangeException.
		return GameData._teamData._teamList[0];
	}

	public override void Init()
	{
		base.Init();

		// The page is created and then hidden at once; only Activate or a battle's end shows it
		// again.
		_pageGo = Util.AddUiPage(14, "UiPage/UI_PvP", true, true, true, true);
		_pageGo.SetActive(false);

		_targetScroll = NewScroll("Anchor/TargetList");
		_rankScroll = NewScroll("Anchor/RankList");
		_rewardScroll = NewScroll("Anchor/WeekReward");

		_pvpBattlePage = new PvpBattlePage();
		_pvpBattlePage.Init(this);
		_pvpBattleResultPage = new PvpBattleResultPage();
		_pvpBattleResultPage.Init(this);
	}

	public override void Uninit()
	{
		base.Uninit();

		_pvpBattleResultPage.Uninit();
		_pvpBattleResultPage = null;
		_pvpBattlePage.Uninit();
		_pvpBattlePage = null;
		_targetScroll.Uninit();
		_rankScroll.Uninit();
		_rewardScroll.Uninit();

		Object.Destroy(_pageGo);
		_pageGo = null;
	}

	public override void Activate()
	{
		base.Activate();
		_pageGo.SetActive(true);
		CommonUi._topUiOfCampPage.Active(_pageGo.layer, TextMacro.TextUI.Text_투기장);

		// OnGameEvent has no branch for the pvp_info reply, so that reply only updates PvpData
		// through PvpInfo.SetPvpInfo.
		Pj1.RequestWww("pvp_info", Protocol.PvpInfo.MakeInput(), true);
		Pj1.RequestWww("pvp_battle_target_list", Protocol.PvpTargetList.MakeInput(), true);
		Pj1.RequestWww("pvp_ranking_list", Protocol.PvpRankProtocol.MakeInput(), true);
		Pj1.RequestWww("pvp_this_week_prize_list", Protocol.PvpThisWeekReward.MakeInput(), true);
	}

	public override void Deactivate()
	{
		base.Deactivate();

		_pageGo.SetActive(false);
		CommonUi._topUiOfCampPage.Deactive();
	}

	public override void Update()
	{
		// Both sub-pages are ticked every frame, even while this page is hidden during a battle.
		_pvpBattlePage.Update();
		_pvpBattleResultPage.Update();
	}

	public override void LateUpdate()
	{
		_pvpBattlePage.LateUpdate();
	}

	public override bool OnGameEvent(Pj1.GameEvent gameEvent, object eventData)
	{
		// Returns true only for the four events handled below and false for every other event.
		if (gameEvent == Pj1.GameEvent.PvpBattleStartOutput)
		{
			_pageGo.SetActive(false);
			CommonUi._topUiOfCampPage.Deactive();
			_pvpBattlePage.Activate(PvpBattlePage.BattleType.WinStreak, eventData as XmlDocument);
			return true;
		}
		if (gameEvent == Pj1.GameEvent.PvpTargetListOutput || gameEvent == Pj1.GameEvent.PvpRankInfoOutput)
		{
			VerticalScroll scroll = gameEvent == Pj1.GameEvent.PvpTargetListOutput ? _targetScroll : _rankScroll;
			GameObject sample = ClearScroll(scroll);
			foreach (XmlNode n in (eventData as XmlDocument).DocumentElement.SelectNodes("*/target"))
			{
				PvPRankCell cell = new PvPRankCell();
				// Each numeric field goes through Attr, so a missing attribute throws and a
				// non-numeric one fails in Convert.ToInt32.
				cell.Init(sample, Attr(n, "user_id"), Attr(n, "rank"), Attr(n, "score"), Attr(n, "person_code"), Attr(n, "level"), n.Attributes["username"].Value);
				scroll.AddItem(cell);
			}
			scroll.AddItems();
			return true;
		}
		if (gameEvent == Pj1.GameEvent.PvpThisWeekRewardOutput)
		{
			GameObject sample = ClearScroll(_rewardScroll);
			foreach (XmlNode n in (eventData as XmlDocument).DocumentElement.SelectNodes("pvp_this_week_prize_list/reward"))
			{
				CommonWeekRewardCell cell = new CommonWeekRewardCell();
				cell.Init(sample, n);
				_rewardScroll.AddItem(cell);
			}
			_rewardScroll.AddItems();
			return true;
		}
		return false;
	}

	private VerticalScroll NewScroll(string path)
	{
		VerticalScroll scroll = new VerticalScroll();
		scroll.Init(_pageGo.transform.Find(path).gameObject);
		return scroll;
	}

	/// <summary>
	/// Empties the list and gives its row sample, which each new row is cloned from.
	/// </summary>
	private GameObject ClearScroll(VerticalScroll scroll)
	{
		scroll.ClearItem();
		return scroll.GetScrollGo().transform.Find("scroll_view_item_parent/Sample").gameObject;
	}

	private static int Attr(XmlNode node, string name)
	{
		return System.Convert.ToInt32(node.Attributes[name].Value);
	}

	public override void OnClick(GameObject uiObj)
	{
		// Clicks are ignored while the page is inactive.
		if (!IsActive())
			return;

		if (uiObj.name == "Bn_Close")
			Close();

		// Bn_Close does not return, so the row check still runs. A row matches only when the
		// clicked object is the row's own object, not one of its children.
		for (int i = 0; i < _targetScroll.GetScrollDataCount(); ++i)
		{
			PvPRankCell cell = _targetScroll.GetScrollData(i) as PvPRankCell;
			if (cell.GetGameObject() == uiObj)
				Pj1.RequestWww("pvp_battle_start", Protocol.PvpBattleStart.MakeInput(cell.Id.ToString()), true);
		}
	}

	public override void Close()
	{
		Deactivate();
		SetNextPage("PvPLobbyPage");
	}
}
