/*
 * Wraps the Facebook SDK login in static state that handles one request at a time. Init must have
 * set _isInited before Login is called. Login stores the caller's handler and data, then goes
 * straight to the login callback if a session already exists, or else asks for the user_friends
 * permission. When logged in, that callback fetches the user's name through the Graph API. The
 * name callback then stores the name in _name and calls the stored handler with the login state,
 * the caller's data and the access token.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VELSABEX
{
public class FacebookLogin
{
	private static bool _isInited = false;
	
	public delegate void OnLoginResult( bool success, string callbackData, string additionalData);
	
	public static string _name = string.Empty;
	
	private static OnLoginResult _loginResultHandler = null;
	private static string _loginResultCallbackData = null;

	public static void Init()
	{
		// A second Init skips FB.Init and just reruns the callback, so it is harmless to call
		// again.
		if (_isInited)
		{
			FB_Init_CB();
			return;
		}

		FB.Init( FB_Init_CB );
	}

	//! @brief Facebookライブラリ初期化コールバック
	private static void FB_Init_CB()
	{
		_isInited = true;
	}

	//! @brief ログイン実行メソッド(コールバック付)
	//! @return none
	public static void Login(OnLoginResult loginResultHandler,string callbackData )
	{
		Util.Assert( _isInited, string.Empty );
		
		_loginResultHandler = loginResultHandler;
		_loginResultCallbackData = callbackData;
		
		if (FB.IsLoggedIn)
		{
			FB_Login_CB( null );
		}
		else
		{
			string premission = "user_friends";
			FB.Login(premission, FB_Login_CB);
		}
	}
	
	//! @brief ログインコールバック
	//! @param[in]	result	ログイン結果
	//! @return none
	private static void FB_Login_CB(FBResult result)
	{
		if(FB.IsLoggedIn)
		{
			FB.API("me?fields=name",Facebook.HttpMethod.GET,FB_Name_CB);
		}
		else
		{
			FB_Name_CB(null);
		}

	}

	//! @brief ログアウト実行メソッド
	public static void Logout()
	{
		FB.Logout();
		_name = string.Empty;
	}

	//! @brief 名前取得コールバック
	//! @param[in]	APIで取得したjson
	//! @return none
	private static void FB_Name_CB( FBResult result )
	{
		if( result != null && result.Text != null )
		{
			Dictionary<string, object> dict = (Dictionary<string, object>)Facebook.MiniJSON.Json.Deserialize( result.Text );
			
			// A reply without a "name" key sets an empty name. A null result from a failed login
			// leaves the earlier _name as it was.
			_name = (dict.ContainsKey("name")) ? (string)dict["name"] : string.Empty;
		}
		
		_loginResultHandler.Invoke(FB.IsLoggedIn,_loginResultCallbackData, FB.AccessToken);
	}
	
	//! @brief 可否取得関数
	//! @param[in]	none
	//! @return 可否
	public static bool IsLoggedIn()
	{
		// Before initialisation this returns false without asking the SDK.
		if( _isInited == false )
		{
			return false;
		}
		
		return FB.IsLoggedIn;
	}
}
}
