/*
 * Requests a friend's team by nid. On success ProcessOutput passes only the friend_team node to
 * the game manager, not the whole reply, so listeners get that subtree directly. Failures show
 * developer popup text for the common result words or the raw word.
 */
namespace Protocol
{
	using System.Xml;
	using UnityEngine;
	
	public class FriendTeam
	{
		public FriendTeam () {}
		
		public static XmlDocument MakeInput (string friendNid)
		{
			XmlDocument inputDoc = new XmlDocument();
			XmlNode command = Common.WriteInputHeader(inputDoc, "friend_team_input", true, true);
			
			XmlElement friend_team = command.AppendChild(inputDoc.CreateElement("friend_team")) as XmlElement;
			
			XmlElement friend = friend_team.AppendChild(inputDoc.CreateElement("friend")) as XmlElement;
			friend.SetAttribute("nid", friendNid);
			
			return inputDoc;
		}
		
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			XmlNode node = outputDoc.DocumentElement;	// Package or root depending on the call.
			
			Util.Assert (node.Attributes.GetNamedItem ("type").Value == "friend_team_output", string.Empty);
			
			string resultWord = node["result"].FirstChild.Value;
			if (resultWord == "success")
			{
				XmlNode friendTeamNode = node["friend_team"];
				// node["friend_team"] yields null when the child is missing, so a success reply
				// without friend_team fails this assert.
				Util.Assert(friendTeamNode != null, string.Empty);
				Pj1._gameMgr.OnGameEvent(Pj1.GameEvent.FriendTeamOutput, friendTeamNode);
			}
			else
			{
				string msg = string.Empty;
				switch (resultWord)
				{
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
