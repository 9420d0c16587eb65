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
			XmlDocument inputDoc = new XmlDocument ();
			XmlNode command = Common.WriteInputHeader (inputDoc, "member_platform_change_input", true, true);

			XmlElement member_platform_change = command.AppendChild (inputDoc.CreateElement ("member_platform_change")) as XmlElement;
			member_platform_change.SetAttribute ("platform", platform);
			member_platform_change.SetAttribute ("token", accessToken);

			return inputDoc;
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			XmlNode node = outputDoc.DocumentElement;

			Util.Assert (node.Attributes.GetNamedItem ("type").Value == "member_platform_change_output", string.Empty);

			string resultWord = node["result"].FirstChild.Value;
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
