/*
 * Builds the request that claims an expedition prize for one stage and handles the server's reply.
 * MakeInput writes the expedition_prize_acquire_input header and one expedition_prize_acquire
 * element carrying the stage number. The caller sends it and passes the reply to ProcessOutput. On
 * success the reply's user node refreshes user info before the game manager gets the whole reply;
 * any other result word only raises a developer error popup.
 */
namespace Protocol
{
	using System.Xml;
	using UnityEngine;

	public class ExpeditionPrizeAcquire
	{
		public ExpeditionPrizeAcquire () {}

		public static XmlDocument MakeInput (int stage)
		{
			XmlDocument inputDoc = new XmlDocument();
			XmlNode command = Common.WriteInputHeader(inputDoc, "expedition_prize_acquire_input", true, true);

			XmlElement expedition_prize_acquire = command.AppendChild(inputDoc.CreateElement("expedition_prize_acquire")) as XmlElement;
			expedition_prize_acquire.SetAttribute ("stage", stage.ToString ());

			return inputDoc;
		}
		
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			XmlNode node = outputDoc.DocumentElement;	// Package or root depending on the call.

			Util.Assert (node.Attributes.GetNamedItem ("type").Value == "expedition_prize_acquire_output", string.Empty);

			// Reads the text of the result element's first child, so a reply with no result
			// element, or an empty one, throws here before any branch runs.
			string resultWord = node["result"].FirstChild.Value;
			if (resultWord == "success")
			{
				Common.UpdateUserInfo (node.SelectSingleNode ("user"), false);
				Pj1._gameMgr.OnGameEvent(Pj1.GameEvent.ExpeditionPrizeAcquireOutput, outputDoc);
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
