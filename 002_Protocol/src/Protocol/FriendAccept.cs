/*
 * Accepts a friend request from the user with the given nid and sorts the reply into outcomes. A
 * result word containing already_request or already_friend shows numbered message box 22 or 23
 * instead of raising the event. Only exact success raises FriendAcceptOutput. When the own friend
 * slots are full, the friend list is re-requested before box 24 is shown, while a full slot on the
 * other side only shows box 31.
 */
namespace Protocol
{
	using System.Xml;
	using UnityEngine;

	public class FriendAccept
	{
		public FriendAccept () {}

		public static XmlDocument MakeInput (string nid)
		{
			XmlDocument inputDoc = new XmlDocument();
			XmlNode command = Common.WriteInputHeader(inputDoc, "friend_accept_input", true, true);
			
			XmlElement friendAccept = command.AppendChild(inputDoc.CreateElement("friend_accept")) as XmlElement;
			
			XmlElement friend = friendAccept.AppendChild(inputDoc.CreateElement("friend")) as XmlElement;
			friend.SetAttribute("nid", nid);
			
			return inputDoc;
		}
		
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			XmlNode node = outputDoc.DocumentElement;	// Package or root depending on the call.
			
			Util.Assert (node.Attributes.GetNamedItem ("type").Value == "friend_accept_output", string.Empty);
			
			string resultWord = node["result"].FirstChild.Value;

			// Uses Contains rather than equality, so any result word that merely includes these
			// names, with a prefix or suffix, also takes this branch.
			if( resultWord == "success" || resultWord.Contains("already_request") || resultWord.Contains("already_friend"))
			{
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
					Pj1._gameMgr.OnGameEvent(Pj1.GameEvent.FriendAcceptOutput, outputDoc);
				}
			}
			else if( resultWord == "not_enough_friend_slot")
			{
				Pj1.RequestWww ("friend2_list", FriendList.MakeInput (), true);
				CommonUi._basicMsgBox.Activate(null, 24);
			}
			else if( resultWord == "not_enough_opponent_friend_slot")
			{
				CommonUi._basicMsgBox.Activate(null, 31);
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
