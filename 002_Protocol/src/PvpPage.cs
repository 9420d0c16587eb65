using UnityEngine;
using System.Xml;

/// <summary>
/// The PvP page opened from the lobby. It holds the battle replay and its result screen: a started
/// battle hides the page and plays, the result's OK brings the page back.
/// </summary>
public class PvpPage : BasePage
{
	public PvpBattlePage _pvpBattlePage;
	public PvpBattleResultPage _pvpBattleResultPage;

	private GameObject _pageGo;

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
		return GameData._teamData._teamList[0];
	}

	public override void Init()
	{
		base.Init();

		_pageGo = Util.AddUiPage(14, "UiPage/UI_PvP", true, true, true, true);
		_pageGo.SetActive(false);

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

		Object.Destroy(_pageGo);
		_pageGo = null;
	}

	public override void Activate()
	{
		if (!_isInit)
			Init();

		base.Activate();

		_pageGo.SetActive(true);
		CommonUi._topUiOfCampPage.Active(_pageGo.layer, TextMacro.TextUI.Text_투기장);
	}

	public override void Deactivate()
	{
		base.Deactivate();

		_pageGo.SetActive(false);
		CommonUi._topUiOfCampPage.Deactive();
	}

	public override void Update()
	{
		_pvpBattlePage.Update();
		_pvpBattleResultPage.Update();
	}

	public override void LateUpdate()
	{
		_pvpBattlePage.LateUpdate();
	}

	public override bool OnGameEvent(Pj1.GameEvent gameEvent, object eventData)
	{
		if (gameEvent == Pj1.GameEvent.PvpBattleStartOutput)
		{
			_pageGo.SetActive(false);
			CommonUi._topUiOfCampPage.Deactive();
			_pvpBattlePage.Activate(PvpBattlePage.BattleType.WinStreak, eventData as XmlDocument);
			return true;
		}
		return false;
	}

	public override void OnClick(GameObject uiObj)
	{
		if (!IsActive())
			return;

		if (uiObj.name == "Bn_Close")
			Close();
	}

	public override void Close()
	{
		Deactivate();
		SetNextPage("PvPLobbyPage");
	}
}
