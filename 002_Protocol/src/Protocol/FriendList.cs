/*
 * Fetches the friend list and rebuilds the local copy held in Friend from a header-only request.
 * On success ProcessOutput clears the FRIEND group and reads the max count. It then adds one
 * FriendData per friend element and sets the current count from what was added. Only after that is
 * the event raised, so the counts and list agree when listeners run.
 */
namespace Protocol
{
	using System;
	using System.Xml;
	using UnityEngine;

	public class FriendList
	{
		public FriendList () {}
		
		public static XmlDocument MakeInput ()
		{
			XmlDocument inputDoc = new XmlDocument ();
			Common.WriteInputHeader(inputDoc, "friend2_list_input", true, true);
			
			return inputDoc;
		}
		
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			XmlNode node = outputDoc.DocumentElement;	// Package or root depending on the call.
			
			Util.Assert (node.Attributes.GetNamedItem("type").Value == "friend_list_output", string.Empty);
			
			string resultWord = node["result"].FirstChild.Value;
			if (resultWord == "success")
			{
				// Clearing first drops local friends the server no longer lists; a reply with no
				// friend elements leaves the group empty and the count at zero.
				Friend.Clear(Friend.FRIEND_TYPE.FRIEND);
				XmlNode friend_list = node["friend_list"];
				Friend._maxFriendCount = Convert.ToInt32(friend_list.Attributes["max"].Value);
				XmlNodeList friends = friend_list.SelectNodes("friend");
				
				// 친구
				for(int i = 0; i < friends.Count; ++i)
				{
					XmlNode n = friends.Item(i);
					// Every attribute read here must exist and the numeric ones must parse;
					// has_received_point is true only for the exact text 1.
					Friend.AddFriend(new Friend.FriendData(){
						_nid = n.Attributes["nid"].Value,
						_sid = n.Attributes["sid"].Value,
						_person_code = Convert.ToInt32(n.Attributes["person_code"].Value),
						_level = Convert.ToInt32(n.Attributes["level"].Value),
						_last_login_date = n.Attributes["last_login_date"].Value,
						_last_point_send = n.Attributes["last_point_send"].Value,
						_has_received_point = (n.Attributes["has_received_point"].Value == "1") }, Friend.FRIEND_TYPE.FRIEND);
				}
				
				Friend._curFriendCount = Friend.GetFriendCount(Friend.FRIEND_TYPE.FRIEND);
				
				Pj1._gameMgr.OnGameEvent(Pj1.GameEvent.FriendListOutput, outputDoc);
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
