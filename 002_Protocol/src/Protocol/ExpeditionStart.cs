/*
 * Starts an expedition by sending the prepared expedition's id, level and hero ids, then stores
 * what the reply returns. MakeInput reads GameData._expeditionData, so that data must be filled in
 * before the call. On success, ProcessOutput hands the expedition_start node to ExpeditionInfo and
 * keeps the whole reply as the dungeon's map init data. Both happen before the game event is
 * raised, so event handlers can read them.
 */
namespace Protocol
{
	using System.Xml;
	using UnityEngine;

	public class ExpeditionStart
	{
		public ExpeditionStart () {}

		public static XmlDocument MakeInput ()
		{
			XmlDocument inputDoc = new XmlDocument();
			XmlNode command = Common.WriteInputHeader(inputDoc, "expedition_start_input", true, true);

			XmlElement expedition_start = command.AppendChild (inputDoc.CreateElement ("expedition_start")) as XmlElement;
			expedition_start.SetAttribute ("id", GameData._expeditionData.Id.ToString());
			expedition_start.SetAttribute ("level", GameData._expeditionData.Level.ToString());

			XmlElement herolist = expedition_start.AppendChild (inputDoc.CreateElement ("herolist")) as XmlElement;
			// Writes one hero element per member, in member order; with zero members the herolist
			// element is sent empty.
			for (int i=0; i<GameData._expeditionData.GetMembersCount();++i) {
				XmlElement hero = herolist.AppendChild (inputDoc.CreateElement ("hero")) as XmlElement;
				hero.SetAttribute ("id", GameData._expeditionData.GetMember(i)._id.ToString());
			}
			return inputDoc;
		}
		
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			XmlNode node = outputDoc.DocumentElement;	// Package or root depending on the call.
		
			Util.Assert (node.Attributes.GetNamedItem ("type").Value == "expedition_start_output", string.Empty);

			string resultWord = node["result"].FirstChild.Value;
			if (resultWord == "success")
			{
				XmlNode expedNode = node["expedition_start"];
				ExpeditionInfo.SetExpeditionData(expedNode);

				// The entire reply document is kept here, not just the expedition_start node read
				// above.
				GameData._dungeonData._mapInitXmlData = outputDoc;
				Pj1._gameMgr.OnGameEvent(Pj1.GameEvent.ExpeditionStartOutput, outputDoc);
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
