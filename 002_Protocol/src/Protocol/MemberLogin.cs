namespace Protocol
{
	using System.Xml;
	using UnityEngine;

	/// <summary>
	/// Client side of the member login call. The purpose tells the login pages what follows a
	/// successful login; every result raises the event, since the pages read the result themselves.
	/// </summary>
	public class MemberLogin
	{
		public enum LoginPurpose
		{
			Direct,
			Play,
			PlatformChange_Facebook,
			PlatformChange_Google,
		}

		public static LoginPurpose _loginPurpose = LoginPurpose.Direct;
		// The stored login type ("1" guest, "2" Facebook, "3" Google) the last login was sent with.
		public static string _loginPlatform = string.Empty;
		public static bool _success = false;

		/// <summary>
		/// Direct sends the account and password hash of the test login page; the others send the
		/// stored login data (LoginData0..2: type, member id, secure value). A play login goes into
		/// the game as a direct one does, so it is kept as Direct.
		/// </summary>
		public static XmlDocument MakeInput (LoginPurpose purpose)
		{
			_loginPurpose = purpose == LoginPurpose.Play ? LoginPurpose.Direct : purpose;

			XmlDocument inputDoc = new XmlDocument ();
			XmlNode command = Common.WriteInputHeader (inputDoc, "member_login_input", false, true);

			XmlElement member_login = command.AppendChild (inputDoc.CreateElement ("member_login")) as XmlElement;
			if (purpose == LoginPurpose.Direct)
			{
				member_login.SetAttribute ("account", GameData._userData._account);
				member_login.SetAttribute ("pwd", GameData._userData._sha1pwd);
			}
			else
			{
				_loginPlatform = OptionConfig.LoadStr ("LoginData0") ?? string.Empty;
				member_login.SetAttribute ("platform", _loginPlatform);
				member_login.SetAttribute ("id", OptionConfig.LoadStr ("LoginData1") ?? string.Empty);
				member_login.SetAttribute ("secure", OptionConfig.LoadStr ("LoginData2") ?? string.Empty);
			}
			return inputDoc;
		}

		public static void ProcessOutput (GameObject gameMgrGo, XmlDocument outputDoc)
		{
			_success = Common.IsSuccess (outputDoc, "member_login_output");
			if (_success)
				GameData._loginToken = outputDoc.DocumentElement["member_login"].Attributes["token"].Value;
			Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.MemberLoginOutput, outputDoc);
		}
	}
}
