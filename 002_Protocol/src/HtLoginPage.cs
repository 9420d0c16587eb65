/*
 * Login screen for the Ht server, offering guest, Facebook and Google sign-in. Activate reads the
 * saved login data from OptionConfig to choose a LoginState, and shows the buttons for it. OnClick
 * sends server requests through Pj1.RequestWww or starts a platform login, whose callbackData
 * names the request to send when it succeeds. OnGameEvent chains the server replies: signup leads
 * to login. A login meant for a platform change starts the platform login, then
 * member_platform_change, then another login for play.
 */
using System.Xml;

using UnityEngine;

//----------------------------------------------------------------------------
/*!
	Htネットワークへのログインページ
*/
//----------------------------------------------------------------------------
public class HtLoginPage {
	/// <summary>
	/// Starts at None and is assigned only in Activate, never back to None. If the saved data no
	/// longer matches, the state from an earlier activation is kept.
	/// </summary>
	private LoginState _loginState;
	private LoginPage _parentPage	= null;
	private GameObject _messagePage	= null;
	private Transform _pageTr		= null;
	private UILabel _logLabel		= null;
	/// <summary>
	/// Gates OnGameEvent, so server replies are handled only while this page is shown.
	/// </summary>
	private bool _isActive			= false;

	//----------------------------------------------------------------------------
	public void Init(LoginPage parentPage) {
		_parentPage = parentPage;
		_messagePage	= Util.AddUiPage("Lobby/UI_Intro_Message", true, true, true, true);
		_messagePage.SetActive(false);
		UISprite messageSprite = _messagePage.transform.FindChild("Anchor/PagePanel/TouchMessageSprite").GetComponent<UISprite>();
		messageSprite.spriteName = Pj1._languageCode;
		
		_pageTr		= Util.AddUiPage(14, "UiPage/UI_Intro_HiveLoginPage", true, true, true, true).transform;
		_pageTr.gameObject.SetActive(false);
		_logLabel = _pageTr.Find("Anchor/PagePanel/LoginPage/DescriptionPopup/DescLabel").GetComponent<UILabel>();
		_logLabel.text = string.Empty;
		// ゲストログインを完全に廃止するか、今回はIGAのログインだけに絞るため
		if (LoginConfig.GetLoginType() == LoginConfig.LoginType.HIVE_ONLY) {
			_pageTr.Find("Anchor/PagePanel/LoginPage/TestLoginButton").gameObject.SetActive(false);
		}
		_logLabel.gameObject.SetActive(false);

		// このクラス
		Pj1._gameMgr.RegisterGameEventHandler(this, OnGameEvent);
		Pj1._gameMgr.RegisterUiBtnOnClickHandler(this, OnClick);
	}

	//----------------------------------------------------------------------------
	public void Uninit()
	{
		Pj1._gameMgr.UnregisterGameEventHandler(this);
		Pj1._gameMgr.UnregisterUiBtnOnClickHandler(this);

		UnityEngine.Object.Destroy(_messagePage);
		_messagePage	= null;
		UnityEngine.Object.Destroy(_pageTr.gameObject);
		_pageTr			= null;
	}

	//----------------------------------------------------------------------------
	public void Activate()
	{
		// The Google login is initialised once. The static MemberLogin platform and success values
		// are reset on every activation.
		if (!VELSABEX.GoogleLogin._isInited) {
			VELSABEX.GoogleLogin.Init();
		}
		Protocol.MemberLogin._loginPlatform = string.Empty;
		Protocol.MemberLogin._success = false;

		_isActive = true;
		_pageTr.gameObject.SetActive(true);

		// まずすべてのボタンを隠し、現在の状態に合ったボタンを表示する
		Transform loginPage = _pageTr.Find("Anchor/PagePanel/LoginPage");
		// Every child of LoginPage is hidden, then the switch below shows the ones for the current
		// state.
		for (int i = 0; i < loginPage.childCount; ++i) {
			loginPage.GetChild(i).gameObject.SetActive(false);
		}

		// LoginData0 holds a type code: "1" guest, "2" Facebook, "3" Google. OnGoogleLoginResult
		// compares LoginData1 with the Google email.
		string loginType = OptionConfig.LoadStr("LoginData0");
		string memberId = OptionConfig.LoadStr("LoginData1");
		string memberSecure = OptionConfig.LoadStr("LoginData2");
		if (loginType != null) {
			if (loginType == "1") {
				// Guest is accepted only when the id is 128 characters and the secure value is 64.
				if (memberId != null && memberId.Length == 128 && memberSecure != null && memberSecure.Length == 64) {
					_loginState = LoginState.GuestReady;
				}
			} else if (loginType == "2") {
				_loginState = LoginState.FacebookReady;
			} else if (loginType == "3") {
				_loginState = LoginState.GooglePlusReady;
			}
		}
		switch (_loginState) {
		case LoginState.None:
			// With no saved state, an existing Google login shows only the touch message.
			// Otherwise the beginner login group is shown.
			if (VELSABEX.GoogleLogin._isLogined) {
				_messagePage.SetActive(true);
			} else {
				_pageTr.Find("Anchor/PagePanel/LoginPage/Beginer_Login").gameObject.SetActive(true);
			}
			break;
		case LoginState.GuestReady:
			// Inside the guest group the Facebook and Google buttons are shown and the guest
			// button hidden. Continuing as a guest goes through the touch message.
			_pageTr.Find("Anchor/PagePanel/LoginPage/before_GuestLogin").gameObject.SetActive(true);
			_pageTr.Find("Anchor/PagePanel/LoginPage/before_GuestLogin/FacebookLoginButton").gameObject.SetActive(true);
			_pageTr.Find("Anchor/PagePanel/LoginPage/before_GuestLogin/GoogleLoginButton").gameObject.SetActive(true);
			_pageTr.Find("Anchor/PagePanel/LoginPage/before_GuestLogin/GuestLoginButton").gameObject.SetActive(false);
			_messagePage.SetActive(true);
			break;
		case LoginState.FacebookReady:
			_messagePage.SetActive(true);
			break;
		case LoginState.GooglePlusReady:
			_messagePage.SetActive(true);
			break;
		default:
			Util.Assert(false, string.Empty);
			break;
		}
	}

	//----------------------------------------------------------------------------
	public void Deactivate()
	{
		_isActive = false;
		_messagePage.SetActive(false);
		_pageTr.gameObject.SetActive(false);
	}

	//----------------------------------------------------------------------------
	public void Update()
	{
	}

	//----------------------------------------------------------------------------
	private void OnFacebookLoginResult(bool success, string callbackData, string additionalData)
	{
		if (success) {
			// callbackData is the value passed to FacebookLogin.Login by OnClick or OnGameEvent.
			// It names the server request to send now.
			if (callbackData == "member_signup") {
				Pj1.RequestWww("member_signup", Protocol.MemberSignUp.MakeInput_Facebook(), true);
			} else if (callbackData == "member_login") {
				Pj1.RequestWww("member_login", Protocol.MemberLogin.MakeInput(Protocol.MemberLogin.LoginPurpose.Play), true);
			} else if (callbackData == "member_platform_change") {
				// "2" is the same code that Activate reads from LoginData0 as Facebook.
				Pj1.RequestWww("member_platform_change", Protocol.MemberPlatformChange.MakeInput("2", FB.AccessToken), true);
			}
		} else {
			// On failure the popup is hidden. DEV builds also show a box with callbackData and
			// additionalData, with null shown as empty.
			CommonUi._waitingPopup.SetActive(false);
			if (BuildConfig._config == BuildConfig.Config.DEV) {
				Util.MsgBox(string.Format("{0}\n({1})\n({2})", "Login Failed.", callbackData == null ? string.Empty : callbackData, additionalData == null ? string.Empty : additionalData));
			}
		}
	}

	//----------------------------------------------------------------------------
	private void OnGoogleLoginResult(bool success, string callbackData, string additionalData)
	{
		if (success) {
			if (callbackData == "member_signup") {
				Pj1.RequestWww("member_signup", Protocol.MemberSignUp.MakeInput_Google(), true);
			} else if (callbackData == "member_login") {
				string email = VELSABEX.GoogleLogin.GetEmailAddress();
				string member_Id = OptionConfig.LoadStr("LoginData1");
				if (member_Id == null) {
					member_Id = string.Empty;
				}
				// If the Google email differs from the saved id, a signup is sent instead of a
				// login. A missing id becomes empty, so any non-empty email signs up.
				if (email != member_Id) {
					Pj1.RequestWww("member_signup", Protocol.MemberSignUp.MakeInput_Google(), true);
				} else {
					Pj1.RequestWww("member_login", Protocol.MemberLogin.MakeInput(Protocol.MemberLogin.LoginPurpose.Play), true);
				}
			} else if (callbackData == "member_platform_change") {
				// "3" matches the Google code in LoginData0.
				Pj1.RequestWww("member_platform_change", Protocol.MemberPlatformChange.MakeInput("3", VELSABEX.GoogleLogin.GetAccessToken()), true);
			}
		} else {
			CommonUi._waitingPopup.SetActive(false);
			if (BuildConfig._config == BuildConfig.Config.DEV) {
				Util.MsgBox(string.Format("{0}\n({1})\n({2})", "Login Failed.", callbackData == null ? string.Empty : callbackData, additionalData == null ? string.Empty : additionalData));
			}
		}
	}

	//----------------------------------------------------------------------------
	public void OnClick(GameObject uiObj)
	{
		switch (_loginState) {
		case LoginState.None:
			switch( uiObj.name ) {
			case "GuestLoginButton":
				// Guest signup is sent directly, without the waiting popup.
				Pj1.RequestWww("member_signup", Protocol.MemberSignUp.MakeInput_Guest(), true);
				break;
			case "FacebookLoginButton":
				CommonUi._waitingPopup.SetActive(true);
				VELSABEX.FacebookLogin.Login(OnFacebookLoginResult, "member_signup");
				break;
			case "GoogleLoginButton":
			case "before_GoogleLoginButton":
			case "TouchMessageSprite":
				CommonUi._waitingPopup.SetActive(true);
				VELSABEX.GoogleLogin.Login(OnGoogleLoginResult, "member_signup");
				break;
			}
			break;
		case LoginState.GuestReady:	// ゲストログイン中
			switch (uiObj.name) {
			case "GuestLoginButton":
			case "TouchMessageSprite":
				Pj1.RequestWww("member_login", Protocol.MemberLogin.MakeInput(Protocol.MemberLogin.LoginPurpose.Play), true);
				break;
			case "FacebookLoginButton":
				// These are guest logins with a platform-change purpose. When member_login
				// succeeds, OnGameEvent starts the matching platform login.
				Pj1.RequestWww("member_login", Protocol.MemberLogin.MakeInput(Protocol.MemberLogin.LoginPurpose.PlatformChange_Facebook), true);
				break;
			case "GoogleLoginButton":
				Pj1.RequestWww("member_login", Protocol.MemberLogin.MakeInput(Protocol.MemberLogin.LoginPurpose.PlatformChange_Google), true);
				break;
			}
			break;
		case LoginState.FacebookReady:	// FBログイン後の初回ログイン中
			switch (uiObj.name) {
			// Only these two names act in this state. Other clicks are ignored, except
			// TestLoginButton below.
			case "before_FacebookLoginButton":
			case "TouchMessageSprite":
				CommonUi._waitingPopup.SetActive(true);
				VELSABEX.FacebookLogin.Login(OnFacebookLoginResult, "member_login");
				break;
			}
			break;
		case LoginState.GooglePlusReady:// G+ログイン後の初回ログイン中
			switch (uiObj.name) {
			case "before_GoogleLoginButton":
			case "TouchMessageSprite":
				CommonUi._waitingPopup.SetActive(true);
				VELSABEX.GoogleLogin.Login(OnGoogleLoginResult, "member_login");
				break;
			}
			break;
		default:
			// States other than the four handled above trip the assert.
			Util.Assert(false, string.Empty);
			break;
		}

		// テストログインへ戻る
		switch( uiObj.name ) {
		// Checked after the state switch, so the test button works in every state.
		case "TestLoginButton":
			Deactivate();
			_parentPage._testLoginPage.Activate();
			break;
		}
	}

	//----------------------------------------------------------------------------
	public bool OnGameEvent( Pj1.GameEvent gameEvent, object eventData )
	{
		if ( !_isActive )
		{
			return false;
		}
		
		// ret is never changed, so the method returns false on every path.
		bool ret = false;
		switch ( gameEvent ) {
		// 会員情報登録
		case Pj1.GameEvent.MemberSignupOutput:
		{
			XmlDocument document	= eventData as XmlDocument;
			XmlNode root			=  document.DocumentElement;

			string result = root["result"].FirstChild.Value;
			// "duplicated" is handled like success and goes on to member_login for play.
			if (result == "success" || result == "duplicated") {
				Pj1.RequestWww("member_login", Protocol.MemberLogin.MakeInput(Protocol.MemberLogin.LoginPurpose.Play), true);
			}
		} break;

		// 会員情報ログイン
		case Pj1.GameEvent.MemberLoginOutput:
		{
			XmlDocument document	= eventData as XmlDocument;
			XmlNode root			=  document.DocumentElement;

			string result = root["result"].FirstChild.Value;
			if (result == "success") {
				// A login for play needs nothing more here. A platform-change login next runs the
				// platform login with "member_platform_change". Its callback sends that request,
				// and its success event below sends member_login for play.
				switch (Protocol.MemberLogin._loginPurpose) {
				case Protocol.MemberLogin.LoginPurpose.PlatformChange_Facebook:
					CommonUi._waitingPopup.SetActive(true);
					VELSABEX.FacebookLogin.Login(OnFacebookLoginResult, "member_platform_change");
					break;
				case Protocol.MemberLogin.LoginPurpose.PlatformChange_Google:
					CommonUi._waitingPopup.SetActive(true);
					VELSABEX.GoogleLogin.Login(OnGoogleLoginResult, "member_platform_change");
					break;
 				}
 			}
 		} break;
 		
		// プラットフォーム認証情報更新
		case Pj1.GameEvent.MemberPlatformChangeOutput:
		{
			XmlDocument document	= eventData as XmlDocument;
			XmlNode root			=  document.DocumentElement;

			string result = root["result"].FirstChild.Value;
			if (result == "success") {
				Pj1.RequestWww("member_login", Protocol.MemberLogin.MakeInput(Protocol.MemberLogin.LoginPurpose.Play), true);
			}
		} break;
		}
		
		return ret;
	}

	//----------------------------------------------------------------------------
	/// <summary>ログイン状態</summary>
	private enum LoginState
	{
		/// <summary>状態なし(初回起動)</summary>
		None = 0,
		/// <summary>ゲストログイン有効中</summary>
		GuestReady,
		/// <summary>ゲストログイン中</summary>
		GuestLogin,
		/// <summary>FBログイン有効中</summary>
		FacebookReady,
		/// <summary>FBログイン中</summary>
		FacebookLogin,
		/// <summary>Googleログイン有効中</summary>
		GooglePlusReady,
		/// <summary>Googleログイン中</summary>
		GooglePlusLogin,
	};
}
