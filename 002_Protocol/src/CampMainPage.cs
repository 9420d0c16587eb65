using UnityEngine;

/// <summary>
/// The camp's main page; its buttons open the other camp pages.
/// </summary>
public class CampMainPage : BasePage
{
	/// <summary>
	/// Set while a popup over the camp is open, so the camp view is not dragged under it.
	/// </summary>
	public static bool dragLock = false;

	private GameObject _pageGo;
	private AttendanceCheckPage _attendanceCheckPage = new AttendanceCheckPage();

	public override string GetPageName()
	{
		return "CampMainPage";
	}

	public override void Init()
	{
		base.Init();

		_pageGo = Util.AddUiPage(9, "UiPage/UI_CampMainPage", true, true, true, true);
		_pageGo.SetActive(false);
		_pageGo.transform.Find("Anchor/Bn_Expedition/Label").GetComponent<UILabel>().text = TextMacro.TextUI.Text_원정;
		_pageGo.transform.Find("Anchor/Bn_Adventure/Label").GetComponent<UILabel>().text = TextMacro.TextUI.Text_모험;
		_attendanceCheckPage.Init();
	}

	public override void Uninit()
	{
		base.Uninit();
		_attendanceCheckPage.Uninit();

		GameObject.Destroy(_pageGo);
		_pageGo = null;
	}

	public override void Activate()
	{
		base.Activate();
		_pageGo.SetActive(true);
		CommonUi._waitingPopup.SetActive(false);
		Pj1._soundMgr.AddBgm("bgm_camp");
		CheckNewMessage();
		Pj1._eventIconPage.Active(_pageGo.layer);
		GameData._messageData.CanRequestMsgList(GetPageName());

		// Once a login: the attendance check and the time events.
		if (GameData._attendanceData.LastCheckTime == 0)
		{
			Pj1.RequestWww("event_attendance_check", Protocol.AttendanceCheck.MakeInput());
			Pj1.RequestWww("event_bonus_info", Protocol.EventInfo.MakeInput(), false);
		}
	}

	public override void Deactivate()
	{
		base.Deactivate();

		_pageGo.SetActive(false);
		Pj1._eventIconPage.Deactive();
	}

	public void CheckNewMessage()
	{
		_pageGo.transform.Find("Anchor/Bn_Message/New").gameObject.SetActive(GameData._messageData.GetCount() > 0);
	}

	public void SetVisibleAsBackground(bool visible)
	{
		_pageGo.SetActive(visible);
	}

	public override bool OnGameEvent(Pj1.GameEvent gameEvent, object eventData)
	{
		switch (gameEvent)
		{
		case Pj1.GameEvent.AttendanceCheckOutput: _attendanceCheckPage.Active(); return true;
		case Pj1.GameEvent.EventInfoOutput: Pj1._eventIconPage.Active(_pageGo.layer); return true;
		case Pj1.GameEvent.MapInitializeOutput: SetNextPage("DungeonPage"); return true;
		}
		return false;
	}

	public override void OnClick(GameObject uiObj)
	{
		if (!IsActive())
			return;
		_attendanceCheckPage.OnClick(uiObj);

		switch (uiObj.name)
		{
		case "Bn_Hero": SetNextPage("HeroPage"); break;
		case "Bn_Friend": SetNextPage("FriendsPage"); break;
		case "Bn_PvP": SetNextPage("PvPLobbyPage"); break;
		case "Bn_Stock": SetNextPage("StockPage2"); break;
		case "Bn_Thessia": SetNextPage("ThessiaPage"); break;
		case "Bn_Book": SetNextPage("BookPage"); break;
		case "Bn_Shop": SetNextPage("ShopCashPage"); break;
		case "Bn_Message": SetNextPage("MessagePage"); break;
		// The first history's next map (map_info).
		case "Bn_Adventure": Pj1.RequestWww("map_initialize", Protocol.Common.MakeInput("map_initialize", "map_id", MapUtil.GetNextMapId(1).ToString())); break;
		case "Bn_Expedition":
			// Open from the level at which IntroStage loads the expedition; below it the box gives that level.
			int reqLevel = GameData._expeditionData.GetReqLevel(Episode.난이도.보통);
			if (GameData._userData._level >= reqLevel)
				SetNextPage("ExpeditionPage");
			else
				CommonUi._basicMsgBox.Activate(null, 33, new string[] { reqLevel.ToString() });
			break;
		}
	}
}
