/*
 * Top-level login page. It owns the test page plus either the Hive page or the Ht page, chosen by
 * LoginConfig in Init. Activate hides every sub page, runs plugin and session setup once per game
 * manager, and starts Facebook. It then calls GooglePGS.Init, whose callback OnLoginResult
 * activates one sub page. Update, Deactivate and Uninit forward to whichever network page exists.
 */
using UnityEngine;

//----------------------------------------------------------------------------
/*!
	ログインページ
*/
//----------------------------------------------------------------------------
public class LoginPage
{
	/// <summary>
	/// Holds the test page and either the Hive page (HIVE_ONLY) or the Ht page. Only one of them
	/// is activated, and only after GooglePGS.Init reports back.
	/// </summary>
	public TestLoginPage _testLoginPage = null;
	/// <summary>
	/// Under HIVE_ONLY only _hiveLoginPage is created, otherwise only _htLoginPage. Other methods
	/// pick between them by testing _hiveLoginPage for null.
	/// </summary>
	public HtLoginPage _htLoginPage = null;
	public HiveLoginPage _hiveLoginPage = null;
	private bool _isActive = false;

	//----------------------------------------------------------------------------
	//! Init
	//----------------------------------------------------------------------------
	public void Init()
	{
		// リリース前にDBサーバの設定を確認してください
		if (BuildConfig._config == BuildConfig.Config.DEV) {
			// DEV builds always point DevPage at the Dev server.
			DevPage._server = DevPage.Server.Dev;
		}

		_testLoginPage = new TestLoginPage();
		_testLoginPage.Init(this);

		if (LoginConfig.GetLoginType() == LoginConfig.LoginType.HIVE_ONLY) {
			_hiveLoginPage = new HiveLoginPage();
			_hiveLoginPage.Init(this);
			// The early return leaves _htLoginPage null.
			return;
		}
		_htLoginPage = new HtLoginPage();
		_htLoginPage.Init(this);
	}

	//----------------------------------------------------------------------------
	//! Uninit
	//----------------------------------------------------------------------------
	public void Uninit()
	{
		_testLoginPage.Uninit();
		_testLoginPage = null;

		if (_hiveLoginPage != null) {
			_hiveLoginPage.Uninit();
			_hiveLoginPage = null;
			// Returns early for the same reason as Init: only one network page exists.
			return;
		}
		_htLoginPage.Uninit();
		_htLoginPage = null;
	}

	//----------------------------------------------------------------------------
	//! Is Active
	//----------------------------------------------------------------------------
	public bool IsActive()
	{
		return _isActive;
	}

	//----------------------------------------------------------------------------
	//! Activate
	//----------------------------------------------------------------------------
	public void Activate()
	{
		_isActive = true;

		// All sub pages are hidden first. Nothing shows again until OnLoginResult runs.
		_testLoginPage.Deactivate();
		DeactivateNetworkPage();

		// The flag lives on the game manager, so this setup runs once even if the login page is
		// activated many times.
		if (!Pj1._gameMgr._igaworksUnityPluginAOSInit) {
			Pj1._gameMgr._igaworksUnityPluginAOSInit = true;
			IgaworksUnityPluginAOS.Common.startSession();
			NotificationManager.Instance.Clear();
			IgaworksUnityPluginAOS.LiveOps.setNotificationIconName("ic_c2s_notification_small_icon");
			IgaworksUnityPluginAOS.LiveOps.requestPopupResource();
			SecureTypeMgr.Init();
		}

		VELSABEX.FacebookLogin.Init();
		// GooglePGS.Init()用コールバック。
		GooglePGS.Init(OnLoginResult);
	}
	/// <summary>
	/// The arguments are not read: a sub page is activated whatever the result. Under TEST_ONLY the
	/// network page created in Init stays hidden.
	/// </summary>
	private void OnLoginResult(bool success, string callbackData, string additionalData)
	{
		// TEST_ONLY builds show the test login page, HIVE_ONLY the Hive page; the others use HtLoginPage.
		if (LoginConfig.GetLoginType() == LoginConfig.LoginType.TEST_ONLY) {
			_testLoginPage.Activate();
		} else if (_hiveLoginPage != null) {
			_hiveLoginPage.Activate();
		} else {
			_htLoginPage.Activate();
		}
	}

	//----------------------------------------------------------------------------
	//! Deactivate
	//----------------------------------------------------------------------------
	public void Deactivate()
	{
		_isActive = false;
		_testLoginPage.Deactivate();
		DeactivateNetworkPage();
	}

	//----------------------------------------------------------------------------
	//! Update
	//----------------------------------------------------------------------------
	public void Update()
	{
		// HtLoginPage.Update is empty, so only the Hive path does work per frame.
		if (_hiveLoginPage != null) {
			_hiveLoginPage.Update();
		} else {
			_htLoginPage.Update();
		}
	}

	private void DeactivateNetworkPage()
	{
		if (_hiveLoginPage != null) {
			_hiveLoginPage.Deactivate();
		} else {
			_htLoginPage.Deactivate();
		}
	}
}
