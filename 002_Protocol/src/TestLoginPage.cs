/*
 * LoginPage owns this page. Init registers its click and game-event handlers with the game
 * manager, and Uninit removes them. _isActive gates both handlers. Activate fills the fields from
 * GameData's user data, and Login checks them, writes the account and hash back to GameData and
 * sends member_login. On a successful reply, OnGameEvent saves them to PlayerPrefs.
 */
using System.Xml;
using UnityEngine;

//----------------------------------------------------------------------------
/*!
	Login with an account and password. The account and the password hash of the last good login
	are kept (PlayerPrefs "account", "sha1pwd") and offered again.
*/
//----------------------------------------------------------------------------
public class TestLoginPage
{
	private LoginPage _parentPage = null;
	private GameObject _pageGo = null;
	private bool _isActive = false;

	//----------------------------------------------------------------------------
	public void Init(LoginPage parentPage)
	{
		_parentPage = parentPage;
		// The page is built hidden; Activate shows it.
		_pageGo = Util.AddUiPage(14, "UiPage/UI_Intro_LoginPage", true, true, true, true);
		_pageGo.SetActive(false);

		Pj1._gameMgr.RegisterGameEventHandler(this, OnGameEvent);
		Pj1._gameMgr.RegisterUiBtnOnClickHandler(this, OnClick);
	}

	//----------------------------------------------------------------------------
	public void Uninit()
	{
		Pj1._gameMgr.UnregisterGameEventHandler(this);
		Pj1._gameMgr.UnregisterUiBtnOnClickHandler(this);

		Object.Destroy(_pageGo);
		_pageGo = null;
	}

	private UIInput GetInput(string name)
	{
		return _pageGo.transform.Find("Anchor/PagePanel/LoginPage/" + name).GetComponent<UIInput>();
	}

	//----------------------------------------------------------------------------
	public void Activate()
	{
		_isActive = true;
		_pageGo.SetActive(true);

		GetInput("IdInput").value = GameData._userData._account;
		// The stored hash cannot be shown as a password, so a placeholder stands for it when a
		// hash exists.
		GetInput("PwdInput").value = GameData._userData._sha1pwd.Length > 0 ? IntroStage.kUse_GameData_userData_sha1pwd : string.Empty;
	}

	//----------------------------------------------------------------------------
	public void Deactivate()
	{
		_isActive = false;
		_pageGo.SetActive(false);
	}

	//----------------------------------------------------------------------------
	private void OnClick(GameObject uiObj)
	{
		if (!_isActive)
			return;

		switch (uiObj.name)
		{
		case "LoginButton":
			Login();
			break;
		case "HtLoginButton":
			Deactivate();
			// This hands over to the other login page of the same LoginPage.
			_parentPage._htLoginPage.Activate();
			break;
		}
	}

	/// <summary>
	/// The placeholder password keeps the stored hash; a new one must be 6 to 16 letters or digits.
	/// </summary>
	private void Login()
	{
		string account = GetInput("IdInput").value;
		string pwd = GetInput("PwdInput").value;

		// The stored hash is reused only when the field still holds the placeholder and the
		// account is unchanged. Any other case is checked and hashed again, so the placeholder
		// with a new account fails unless it passes the same checks.
		if (pwd != IntroStage.kUse_GameData_userData_sha1pwd || account != GameData._userData._account)
		{
			if (account.Length == 0 || !IntroStage.IsValidAccountPwdChar(account) || !IntroStage.IsValidAccountPwdChar(pwd) ||
				pwd.Length < IntroStage.kAccountPwdMinLength || pwd.Length > IntroStage.kAccountPwdMaxLength)
			{
				CommonUi._basicMsgBox.Activate(null, 610);
				return;
			}
			// Only the hash is kept; the typed password is not stored.
			GameData._userData._sha1pwd = Util.ShaSum(pwd);
		}
		GameData._userData._account = account;

		Pj1.RequestWww("member_login", Protocol.MemberLogin.MakeInput(Protocol.MemberLogin.LoginPurpose.Direct), true);
	}

	//----------------------------------------------------------------------------
	private bool OnGameEvent(Pj1.GameEvent gameEvent, object eventData)
	{
		// Only a successful login made from this page saves the prefs, so a failed login leaves
		// the last good pair.
		if (_isActive && gameEvent == Pj1.GameEvent.MemberLoginOutput && Protocol.MemberLogin._success)
		{
			PlayerPrefs.SetString("account", GameData._userData._account);
			PlayerPrefs.SetString("sha1pwd", GameData._userData._sha1pwd);
			PlayerPrefs.Save();
		}
		// It always returns false, so other handlers still get the event.
		return false;
	}
}
