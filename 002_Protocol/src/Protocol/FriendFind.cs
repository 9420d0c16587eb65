/*
 * Looks up a user by sid for the friend search. MakeInput sends the sid as an attribute of
 * friend_find. On success ProcessOutput passes the whole reply to the game manager without reading
 * it, leaving parsing to event listeners. Failures, including invalid username, only open a
 * developer error popup.
 */
namespace Protocol
{
	using System.Xml;
	using UnityEngine;

	public class FriendFind
	{
		public FriendFind () {}

		public static XmlDocument MakeInput (string findSid)
		{
			XmlDocument inputDoc = new XmlDocument();
			XmlNode command = Common.WriteInputHeader(inputDoc, "friend2_find_input", true, true);
			
			XmlElement friend_find = command.AppendChild(inputDoc.CreateElement("friend_find")) as XmlElement;
			friend_find.SetAttribute("sid", findSid);
			
			return inputDoc;
		}
		
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			XmlNode node = outputDoc.DocumentElement;	// Package or root depending on the call.
			
			Util.Assert (node.Attributes.GetNamedItem ("type").Value == "friend_find_output", string.Empty);
			
			string resultWord = node["result"].FirstChild.Value;
			// No game event is raised on failure, so a caller waiting for FriendFindOutput hears
			// nothing when the lookup fails.
			if (resultWord == "success")
			{
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.FriendFindOutput, outputDoc);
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
				case "invalid username" :
					msg = "invalid username = 존재하지 않는 유저 이름";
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
