/*
 * Sends a friend request to the user with the given nid and handles the reply like the accept
 * flow. Results containing already_request or already_friend show message boxes 22 and 23 and
 * raise no event. Exact success raises FriendRequestOutput with the full reply. Other words,
 * including invalid username, go to a developer error popup.
 */
namespace Protocol
{
	using System.Xml;
	using UnityEngine;
	
	public class FriendRequest
	{
		public FriendRequest () {}

		public static XmlDocument MakeInput (string nid)
		{
			XmlDocument inputDoc = new XmlDocument();
			XmlNode command = Common.WriteInputHeader(inputDoc, "friend2_request_input", true, true);
			
			XmlElement friendReq = command.AppendChild(inputDoc.CreateElement("friend_request")) as XmlElement;
			
			XmlElement friend = friendReq.AppendChild(inputDoc.CreateElement("friend")) as XmlElement;
			friend.SetAttribute("nid", nid);
			
			return inputDoc;
		}
		
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			XmlNode node = outputDoc.DocumentElement;	// Package or root depending on the call.
			
			Util.Assert (node.Attributes.GetNamedItem ("type").Value == "friend_request_output", string.Empty);
			
			string resultWord = node["result"].FirstChild.Value;
			if( resultWord == "success" || resultWord.Contains("already_request") || resultWord.Contains("already_friend"))
			{
				// already_request is tested first, so a word containing both names shows box 22;
				// exact success reaches the final else only because it contains neither.
				if(resultWord.Contains("already_request"))
				{
					CommonUi._basicMsgBox.Activate(null, 22);
				}
				else if(resultWord.Contains("already_friend"))
				{
					CommonUi._basicMsgBox.Activate(null, 23);
				}
				else
				{
					Pj1._gameMgr.OnGameEvent(Pj1.GameEvent.FriendRequestOutput, outputDoc);
				}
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
