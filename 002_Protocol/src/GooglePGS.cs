using GooglePlayGames;
using UnityEngine;

/// <summary>
/// Google Play Games as the login page opens: makes it the social platform and tries its sign-in;
/// the handler gets the result (the Google login buttons sign in through VELSABEX.GoogleLogin).
/// </summary>
public class GooglePGS
{
	public static void Init(VELSABEX.GoogleLogin.OnLoginResult resultHandler)
	{
		PlayGamesPlatform.Activate();
		Social.localUser.Authenticate((bool success) =>
		{
			resultHandler(success, string.Empty, string.Empty);
		});
	}
}
