/*
 * Fetches incoming friend requests and rebuilds the FRIEND_REQ group in Friend. On success
 * ProcessOutput stamps Friend.LastRecieveTime with the current Unix time. SetRequestList then
 * compares the reply against the old group before replacing it, so it can flag new requests. The
 * event is raised only after the group is rebuilt.
 */
namespace Protocol
{
	using System;
	using System.Xml;
	using UnityEngine;
	
	public class FriendRequestList
	{
		public FriendRequestList () {}

		public static XmlDocument MakeInput ()
		{
			XmlDocument inputDoc = new XmlDocument ();
			Common.WriteInputHeader(inputDoc, "friend2_request_list_input", true, true);
			
			return inputDoc;
		}
		
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			XmlNode node = outputDoc.DocumentElement;	// Package or root depending on the call.
			
			Util.Assert (node.Attributes.GetNamedItem ("type").Value == "friend_request_list_output", string.Empty);
			
			string resultWord = node["result"].FirstChild.Value;
			if (resultWord == "success")
			{
				Friend.LastRecieveTime = Util.GetUnixTimestampUtcNow(true);
				SetRequestList (outputDoc);
				Pj1._gameMgr.OnGameEvent(Pj1.GameEvent.FriendRequestListOutput, outputDoc);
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

		private static void SetRequestList ( XmlDocument outputDoc)
		{
			XmlNode node = outputDoc.DocumentElement;	// Package or root depending on the call.
			
			XmlNodeList friends = node.SelectNodes("friend_request_list/friend");
			
			// This scan must run before Clear, because IsFriendReq is asked about the old group.
			// The first nid not already in it sets IsNewFriendReq and stops the loop. For example,
			// with old nids 5 and 7 and reply nids 7 and 9, nid 9 sets the flag. This method only
			// ever sets the flag to true, so an earlier true stays.
			foreach(XmlNode n in friends)
			{
				// The nid is parsed as an int for the lookup, so a non-numeric nid throws here,
				// while AddFriend below keeps the text form.
				int nid = Convert.ToInt32(n.Attributes["nid"].Value);
				if(Friend.IsFriendReq(nid) == false)
				{
					Friend.IsNewFriendReq = true;
					break;
				}
			}
			
			Friend.Clear(Friend.FRIEND_TYPE.FRIEND_REQ);

			foreach(XmlNode n in friends)
			{
				Friend.AddFriend(new Friend.FriendData(){
					_nid = n.Attributes["nid"].Value,
					_sid = n.Attributes["sid"].Value,
					_person_code = Convert.ToInt32(n.Attributes["person_code"].Value),
					_level = Convert.ToInt32(n.Attributes["level"].Value),
					_last_login_date = n.Attributes["last_login_date"].Value}, Friend.FRIEND_TYPE.FRIEND_REQ);
			}
		}
	}
}
