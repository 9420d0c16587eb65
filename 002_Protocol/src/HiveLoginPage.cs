/*
 * Login screen for the Hive path. Init builds the touch-message page and the login page hidden,
 * and registers a click handler and a Hive result callback. Activate shows the page and arms a
 * one-time layout. Update waits until Pj1._htHiveData._state leaves None, then ArrangePage shows
 * the buttons for that state. Clicks start HtHiveMgr.Login with a waiting popup. HiveResultCb
 * handles Sns_Login by showing an error box or sending the member_login request with the stored
 * vid and session token.
 */
using UnityEngine;

//----------------------------------------------------------------------------
/*!
	Hiveネットワークへのログインページ
*/
//----------------------------------------------------------------------------
public class HiveLoginPage
{
	/// <summary>
	/// Used only to hand over to the parent's test login page.
	/// </summary>
	private LoginPage _parentPage = null;
	private GameObject _messagePage = null;
	private GameObject _pageGo = null;
	private UILabel _logLabel = null;
	private bool _isActive = false;
	/// <summary>
	/// Makes ArrangePage run once per activation, and only after the Hive state is known.
	/// </summary>
	private bool _pageArranged = false;

	//----------------------------------------------------------------------------
	public void Init(LoginPage parentPage)
	{
		_parentPage = parentPage;
		_messagePage = Util.AddUiPage("Lobby/UI_Intro_Message", true, true, true, true);
		_messagePage.SetActive(false);
		UISprite messageSprite = _messagePage.transform.FindChild("Anchor/PagePanel/TouchMessageSprite").GetComponent<UISprite>();
		// The sprite on the touch message is chosen by the current language code.
		messageSprite.spriteName = Pj1._languageCode;
		
		_pageGo = Util.AddUiPage(14, "UiPage/UI_Intro_HiveLoginPage", true, true, true, true);
		_pageGo.SetActive(false);
		_logLabel = _pageGo.transform.Find("Anchor/PagePanel/LoginPage/DescriptionPopup/DescLabel").GetComponent<UILabel>();
		_logLabel.text = string.Empty;
		// ゲストログインを完全に廃止するか、今回はIGAのログインだけに絞るため
		if (LoginConfig.GetLoginType() == LoginConfig.LoginType.HIVE_ONLY) {
			_pageGo.transform.Find("Anchor/PagePanel/LoginPage/TestLoginButton").gameObject.SetActive(false);
		}
		// The log label stays hidden, but ArrangePage and HiveResultCb still write to it.
		_logLabel.gameObject.SetActive(false);

		// このクラス
		Pj1._gameMgr.RegisterUiBtnOnClickHandler(this, OnClick);
		// Hive
		HtHiveMgr.RegisterHiveResultCb(this, HiveResultCb);
	}

	//----------------------------------------------------------------------------
	public void Uninit()
	{
		Pj1._gameMgr.UnregisterUiBtnOnClickHandler(this);
		// Mirrors Init: both registrations are removed before the pages are destroyed.
		HtHiveMgr.UnregisterHiveResultCb(this);

		UnityEngine.Object.Destroy(_messagePage);
		_messagePage	= null;
		UnityEngine.Object.Destroy(_pageGo);
		_pageGo			= null;
	}

	//----------------------------------------------------------------------------
	public void Activate()
	{
		_isActive = true;
		// Resetting the flag makes Update rebuild the buttons for the current Hive state after
		// each activation.
		_pageArranged = false;
		_pageGo.SetActive(true);
	}

	//----------------------------------------------------------------------------
	public void Deactivate()
	{
		_isActive = false;
		_messagePage.SetActive(false);
		_pageGo.SetActive(false);
	}

	//----------------------------------------------------------------------------
	public void ArrangePage()
	{
		_logLabel.text = Pj1._htHiveData._state.ToString();

		Transform btnGuest = _pageGo.transform.Find("Anchor/PagePanel/LoginPage/GuestLoginButton");
		Transform btnHive = _pageGo.transform.Find("Anchor/PagePanel/LoginPage/HiveLoginButton");
		Transform btnHiveForGuest = _pageGo.transform.Find("Anchor/PagePanel/LoginPage/HiveLoginButton_afterGuestLogin");
		// All three buttons are hidden first, so each state shows only its own set. First run
		// shows guest and Hive. Guest state shows the message page and the after-guest Hive
		// button. Hive state shows only the message page. Logout shows only the Hive button.
		btnGuest.gameObject.SetActive(false);
		btnHive.gameObject.SetActive(false);
		btnHiveForGuest.gameObject.SetActive(false);
		
		switch (Pj1._htHiveData._state) {
		case HtHiveMgr.State.Title_FirstRun:
			btnGuest.gameObject.SetActive(true);
			btnHive.gameObject.SetActive(true);
			break;
		case HtHiveMgr.State.Title_GuestState:
			_messagePage.SetActive(true);
			btnHiveForGuest.gameObject.SetActive(true);
			break;
		case HtHiveMgr.State.Title_HiveState:
			_messagePage.SetActive(true);
			break;
		case HtHiveMgr.State.Title_LogoutState:
			btnHive.gameObject.SetActive(true);
			break;
		default:
			// Any other state trips the assert.
			Util.Assert(false, string.Empty);
			break;
		}
	}

	//----------------------------------------------------------------------------
	public void Update()
	{
		if (_isActive && !_pageArranged && Pj1._htHiveData._state != HtHiveMgr.State.None) {
			ArrangePage();
			_pageArranged = true;
		}
	}

	//----------------------------------------------------------------------------
	public void OnClick(GameObject uiObj)
	{
		switch (uiObj.name) {
		case "TestLoginButton":
			Deactivate();
			_parentPage._testLoginPage.Activate();
			break;
		case "GuestLoginButton":
			// Every login attempt is guarded by IsLoginTryAvailable. The popup is hidden again if
			// Login returns false. Otherwise it stays up until HiveResultCb hides it on an error.
			if (HtHiveMgr.IsLoginTryAvailable()) {
				CommonUi._waitingPopup.SetActive(true);
				if (!HtHiveMgr.Login(HtHive.LoginType.Guest, false)) {
					CommonUi._waitingPopup.SetActive(false);
				}
			}
			break;
		case "HiveLoginButton":
		case "HiveLoginButton_afterGuestLogin":
			if (HtHiveMgr.IsLoginTryAvailable()) {
				// For the Hive buttons, the popup appears only in Title_HiveState. In other states
				// Login goes ahead without it.
				if (Pj1._htHiveData._state == HtHiveMgr.State.Title_HiveState) {
					CommonUi._waitingPopup.SetActive(true);
				}
				if (!HtHiveMgr.Login(HtHive.LoginType.Hive, false)) {
					CommonUi._waitingPopup.SetActive(false);
				}
			}
			break;
		case "TouchMessageSprite":
			if (HtHiveMgr.IsLoginTryAvailable()) {
				CommonUi._waitingPopup.SetActive(true);
				// Touching the message continues with guest login in the guest state, and with
				// Hive login in every other state.
				if (Pj1._htHiveData._state == HtHiveMgr.State.Title_GuestState) {
					if (!HtHiveMgr.Login(HtHive.LoginType.Guest, false)) {
						CommonUi._waitingPopup.SetActive(false);
					}
				} else {
					if (!HtHiveMgr.Login(HtHive.LoginType.Hive, false)) {
						CommonUi._waitingPopup.SetActive(false);
					}
				}
			}
			break;
		}
	}

	//----------------------------------------------------------------------------
	private void HiveResultCb(C2SModule.Api api, C2SModule.Parameter arg, C2SModule.Error error)
	{
		switch (api) {
		case C2SModule.Api.Sns_Login:
			if (error != null) {
				CommonUi._waitingPopup.SetActive(false);
				CommonUi._basicMsgBox.Activate(null, 610, null, null, null, BasicMsgBox.Icon.None, null, BasicMsgBox.Type.Basic,
					string.Format("Sns_Login ResultDelegate Failed.\n{0}", HtLog.Log(error)));
			} else {
				// A missing or non-string "type" becomes an empty string, which still sends
				// member_login. Only "select" skips the request.
				string loginType = arg.ContainsKey("type") ? arg["type"] as string : null;
				loginType = loginType == null ? string.Empty : loginType;
				if (!loginType.Equals("select")) {
					Pj1.RequestWww("member_login", Protocol.MemberLoginOld.MakeInput(Pj1._htHiveData._vid, Pj1._htHiveData._sessionToken), true);
				}
				_logLabel.text = string.Format("api:{0} {1}", api.ToString(), loginType);
			}
			break;
		}
	}
}
