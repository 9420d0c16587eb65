/*
 * Turns down a pending friend request from the given nid. MakeInput wraps the nid in a friend
 * element under friend_deny, and ProcessOutput raises FriendDenyOutput with the full reply on
 * success. Other results map to developer popup text, including four cases about friend slots and
 * existing requests. Those result words contain spaces and must match the server's text exactly,
 * or the default branch prints the raw word.
 */
namespace Protocol
{
	using System.Xml;
	using UnityEngine;

	public class FriendDeny
	{
		public FriendDeny () {}

		public static XmlDocument MakeInput (string nid)
		{
			XmlDocument inputDoc = new XmlDocument();
			XmlNode command = Common.WriteInputHeader(inputDoc, "friend2_deny_input", true, true);
			
			XmlElement friendDeny = command.AppendChild(inputDoc.CreateElement("friend_deny")) as XmlElement;
			
			XmlElement friend = friendDeny.AppendChild(inputDoc.CreateElement("friend")) as XmlElement;
			friend.SetAttribute("nid", nid);
			
			return inputDoc;
		}
		
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			XmlNode node = outputDoc.DocumentElement;	// Package or root depending on the call.
			
			Util.Assert (node.Attributes.GetNamedItem ("type").Value == "friend_deny_output", string.Empty);
			
			string resultWord = node["result"].FirstChild.Value;
			if (resultWord == "success")
			{
				Pj1._gameMgr.OnGameEvent(Pj1.GameEvent.FriendDenyOutput, outputDoc);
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
				// These cases compare whole strings, unlike the Contains checks used for the
				// accept and request replies.
				case "no empty friend slot" :
					msg = "no empty friend slot = 더 이상 친구를 추가할 여력이 없으므로 친구 요청 불가";
					break;
				case "no empty friend slot to the opponent" :
					msg = "no empty friend slot to the opponent = 친구 요청한 상대가 더 이상 친구 추가 불가";
					break;
				case "the opponent is alreay friend" :
					msg = "the opponent is alreay friend = 상대방은 이미 친구임";
					break;
				case "friend request is already sent" :
					msg = "friend request is already sent = 상대방에게 이미 친구 요청이 들어 가 있음.";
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
