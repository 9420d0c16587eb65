namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// The member login input of the older sign-in (the Hive platform's vid and session token). Its
	/// reply is a member_login_output, handled by MemberLogin.
	/// </summary>
	public class MemberLoginOld
	{
		public static XmlDocument MakeInput (string vid, string sessionToken)
		{
			MemberLogin._loginPurpose = MemberLogin.LoginPurpose.Direct;

			XmlDocument inputDoc = new XmlDocument ();
			XmlNode command = Common.WriteInputHeader (inputDoc, "member_login_input", false, true);

			XmlElement member_login = command.AppendChild (inputDoc.CreateElement ("member_login")) as XmlElement;
			member_login.SetAttribute ("vid", vid);
			member_login.SetAttribute ("session_token", sessionToken);

			return inputDoc;
		}
	}
}
