/*
 * Removes the friend with the given nid. The request goes out as friend2_break_input, while the
 * reply is checked for type friend_break_output. On success or not_friend the game event is raised
 * with a null payload, so listeners get no reply data. Every other result only shows a developer
 * error popup.
 */
namespace Protocol
{
	using System.Xml;
	using UnityEngine;

	public class FriendBreak
	{
		public FriendBreak () {}

		public static XmlDocument MakeInput (string friendNid)
		{
			XmlDocument inputDoc = new XmlDocument();
			XmlNode command = Common.WriteInputHeader(inputDoc, "friend2_break_input", true, true);
			
			XmlElement friendBreak = command.AppendChild(inputDoc.CreateElement("friend_break")) as XmlElement;
			
			XmlElement friend = friendBreak.AppendChild(inputDoc.CreateElement("friend")) as XmlElement;
			friend.SetAttribute("nid", friendNid);
			
			return inputDoc;
		}
		
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			XmlNode node = outputDoc.DocumentElement;	// Package or root depending on the call.
			
			Util.Assert (node.Attributes.GetNamedItem ("type").Value == "friend_break_output", string.Empty);
			
			string resultWord = node["result"].FirstChild.Value;
			// not_friend is handled exactly like success, so breaking a friendship that no longer
			// exists still raises the event.
			if (resultWord == "success" || resultWord == "not_friend")
			{
				Pj1._gameMgr.OnGameEvent(Pj1.GameEvent.FriendBreakOutput, null);
			}
			else
			{
				string msg = string.Empty;
				switch (resultWord) {
				case "invalid" :
					msg = "invalid : 비정상 입력값"; 
					break;
				case "token_failed" :
					msg = "token_failed : 인증 실패, 로그인 화면으로 돌아갈 것"; 
					break;
				case "database error" : 
					msg = "database error = 데이터베이스 관련 에러";
					break;
				default :
					msg = "Unkonwn Result Code. " + resultWord;
					break;
				}
				CommonUi.SetDevErrorPopup (msg);
			}
		}
	}
}
