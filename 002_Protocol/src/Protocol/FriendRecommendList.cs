/*
 * Asks for recommended friends with a header-only request. A successful reply goes to the game
 * manager without anything being stored, unlike the friend list, which rebuilds local state.
 * Failures map the usual result words to developer popup text, falling back to the raw word.
 */
namespace Protocol
{
	using System.Xml;
	using UnityEngine;

	public class FriendRecommendList
	{
		public FriendRecommendList () {}
		
		public static XmlDocument MakeInput ()
		{
			XmlDocument inputDoc = new XmlDocument ();
			// The returned command node is not kept because no body element is added.
			Common.WriteInputHeader(inputDoc, "friend2_recommend_list_input", true, true);
			
			return inputDoc;
		}
		
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			XmlNode node = outputDoc.DocumentElement;	// Package or root depending on the call.
			
			Util.Assert (node.Attributes.GetNamedItem ("type").Value == "friend_recommend_list_output", string.Empty);
			
			string resultWord = node["result"].FirstChild.Value;
			if (resultWord == "success")
			{
				Pj1._gameMgr.OnGameEvent(Pj1.GameEvent.FriendRecommendListOutput, outputDoc);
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
