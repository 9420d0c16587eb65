namespace Protocol
{
	using System.Xml;
	using UnityEngine;

	/// <summary>
	/// Client side of the member sign-up call, as a guest or with a Facebook or Google account. The
	/// reply's member id and secure value are stored as the login data that later logins send.
	/// </summary>
	public class MemberSignUp
	{
		public static XmlDocument MakeInput_Guest ()
		{
			return MakeInput ("1", string.Empty, string.Empty);
		}

		public static XmlDocument MakeInput_Facebook ()
		{
			return MakeInput ("2", string.Empty, FB.AccessToken);
		}

		public static XmlDocument MakeInput_Google ()
		{
			return MakeInput ("3", VELSABEX.GoogleLogin.GetEmailAddress (), VELSABEX.GoogleLogin.GetAccessToken ());
		}

		static XmlDocument MakeInput (string platform, string id, string token)
		{
			XmlDocument inputDoc = new XmlDocument ();
			XmlNode command = Common.WriteInputHeader (inputDoc, "member_signup_input", false, true);

			XmlElement member_signup = command.AppendChild (inputDoc.CreateElement ("member_signup")) as XmlElement;
			member_signup.SetAttribute ("platform", platform);
			member_signup.SetAttribute ("id", id);
			member_signup.SetAttribute ("token", token);

			return inputDoc;
		}

		/// <summary>
		/// "duplicated" (the account is a member already) stores the login data as success does. Every
		/// result raises the event.
		/// </summary>
		public static void ProcessOutput (GameObject gameMgrGo, XmlDocument outputDoc)
		{
			XmlNode node = outputDoc.DocumentElement;
			string resultWord = Common.GetResult (outputDoc, "member_signup_output");
			if (resultWord == "success" || resultWord == "duplicated")
			{
				SaveLoginData (node["member_signup"]);
			}
			else
			{
				Common.SetErrorPopup (resultWord);
			}
			Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.MemberSignupOutput, outputDoc);
		}

		/// <summary>
		/// platform, id and secure become LoginData0..2.
		/// </summary>
		public static void SaveLoginData (XmlNode memberNode)
		{
			OptionConfig.SaveStr ("LoginData0", memberNode.Attributes["platform"].Value);
			OptionConfig.SaveStr ("LoginData1", memberNode.Attributes["id"].Value);
			OptionConfig.SaveStr ("LoginData2", memberNode.Attributes["secure"].Value);
		}
	}
}
