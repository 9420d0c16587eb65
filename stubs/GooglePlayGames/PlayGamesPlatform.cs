// Stands in for the Google Play Games plug-in: a social platform whose sign-in is the local user
// (LocalSignIn), with no network; results reach the callback at once.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		static PlayGamesPlatform _instance;
		bool _authenticated;

		public static PlayGamesPlatform Instance => _instance ??= new PlayGamesPlatform();

		// Makes this the platform behind UnityEngine.Social.
		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser => this;
		public string userName => _authenticated ? LocalSignIn.Name : string.Empty;
		public string id => _authenticated ? LocalSignIn.Id : "0";
		public bool authenticated => _authenticated;

		public void Authenticate(Action<bool> callback)
		{
			_authenticated = true;
			callback?.Invoke(true);
		}

		public void Authenticate(ILocalUser user, Action<bool> callback) { user.Authenticate(callback); }

		public bool IsAuthenticated() { return _authenticated; }

		public void SignOut() { _authenticated = false; }

		public string GetEmail() { return _authenticated ? LocalSignIn.Email : null; }

		public string GetToken() { return _authenticated ? LocalSignIn.Token("gpg") : null; }
	}
}
