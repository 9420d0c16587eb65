namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of moving the logged-in member to a Facebook ("2") or Google ("3") account. On
	/// success the new login data is stored; every result raises the event.
	/// </summary>
	public class MemberPlatformChange
	{
		public static XmlDocument MakeInput (string platform, string accessToken)
		{
			return Common.MakeInput ("member_platform_change", "platform", platform, "token", accessToken);
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			XmlNode node = outputDoc.DocumentElement;
			string resultWord = Common.GetResult (outputDoc, "member_platform_change_output");
			if (resultWord == "success")
			{
				MemberSignUp.SaveLoginData (node["member_platform_change"]);
			}
			else
			{
				Common.SetErrorPopup (resultWord);
			}
			Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.MemberPlatformChangeOutput, outputDoc);
		}
	}
}
