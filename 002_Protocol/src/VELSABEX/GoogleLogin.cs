/*
 * Wraps Google Play Games sign-in in static state. Init activates the PlayGamesPlatform once and
 * keeps the screen awake. Login runs Init on demand, then authenticates the local user through
 * Social.Active. Its callback stores the outcome in _isLogined and passes it, with the caller's
 * data, to the stored handler. It then clears both, so a later callback cannot reuse them. The
 * token and email getters read from the platform that Init stored, and they assert when the value
 * is null or empty.
 */
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace VELSABEX
{
public class GoogleLogin
{
	public static bool _isInited = false;
	public static bool _isLogined;	
	
	public delegate void OnLoginResult( bool success, string callbackData, string additionalData);
	
	private static OnLoginResult _loginResultHandler;
	private static string _loginResultCallbackData;
	
	public static PlayGamesPlatform _playGamesPlatform;
	
	public static void Init()
	{
		// A repeated Init trips the assert. If execution goes on past it, the check below still
		// returns early.
		Util.Assert( _isInited == false, string.Empty );
		if( _isInited )
		{
			return;
		}
		
		// ログインユーザーの判定のためにGoogleに接続する
		_playGamesPlatform = PlayGamesPlatform.Activate();
		
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		_isInited = true;
	}


	// GooglePlayでのログインを開始
	public static void Login( OnLoginResult loginResultHandler,string callbackData )
	{
		if( !_isInited )
		{
			Init();
		}
		
		_loginResultHandler = loginResultHandler;
		_loginResultCallbackData = callbackData;
		
		Social.Active.Authenticate(Social.localUser,(bool success) => {
			
			_isLogined = success;
			if( _loginResultHandler != null )
			{
				_loginResultHandler(_isLogined,_loginResultCallbackData,string.Empty);
			}
			_loginResultHandler = null;
			_loginResultCallbackData = null;
		});
		
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	

	// Googleのログアウト
	public static void Logout()
	{
		PlayGamesPlatform.Instance.SignOut();
		_isLogined = false;
	}

	//! @brief アクセストークンの取得
	public static string GetAccessToken()
	{
		//取得失敗時はassert
		string accesstoken = _playGamesPlatform.GetToken();
		
		if( accesstoken == null || accesstoken == string.Empty )
		{
			Util.Assert( false, string.Format("Error AccessToken : {0}" , accesstoken ) );
		}
		return accesstoken;
	}
	
	//! @brief email取得
	public static string GetEmailAddress()
	{
		//取得失敗時はassert
		string email = _playGamesPlatform.GetEmail();
		
		if( email == null || email == string.Empty )
		{
			Util.Assert( false, string.Format("Error EmailAddress : {0}" , ( email == null ? "null":"string.Empty" ) ) );
			
			// After the assert, a failed lookup gives back an empty string, never null.
			email = string.Empty;
		}
		
		return email;
	}
	
	public static void Update()
	{
		if( !_isInited )
		{
			return;
		}
	}
}
}
