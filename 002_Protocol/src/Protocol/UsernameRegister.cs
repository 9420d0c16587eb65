namespace Protocol
{
	using System.Xml;
	using UnityEngine;

	/// <summary>
	/// Client side of the user name registration. The event carries the result word; on success
	/// the intro moves on to the emblem choice (or to the camp when an emblem is set).
	/// </summary>
	public class UsernameRegister
	{
		public static XmlDocument MakeInput (string username)
		{
			return Common.MakeInput ("username_register", "username", username);
		}

		public static void ProcessOutput (GameObject gameMgrGo, XmlDocument outputDoc)
		{
			XmlNode node = outputDoc.DocumentElement;
			string resultWord = Common.GetResult (outputDoc, "username_register_output");
			if (resultWord == "success")
			{
				Common.UpdateUserInfo (node["user"], false);
				IntroStage introStage = Pj1._gameMgr._stageMgr._curStage as IntroStage;
				introStage.SetPage (GameData._userData._symbolIndex == -1 ? IntroStage.Page.SymbolSel : IntroStage.Page.Camp);
			}
			else
			{
				Common.SetErrorPopup (resultWord);
			}
			Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.UsernameRegisterOutput, resultWord);
		}
	}
}
