/*
 * Fetches the hero book and fills the local book data from the reply. Each hero node's person code
 * is added to the collected codes, and each page node's prize_acquired and prize_gold are stored
 * under its page id. Nothing is cleared here, so codes from earlier replies stay.
 */
namespace Protocol
{
	using System;
	using System.Xml;

	/// <summary>
	/// Client side of the hero book info call: the collected heroes and each book page's prize state.
	/// </summary>
	public class HeroBookInfo
	{
		public static XmlDocument MakeInput ()
		{
			return Common.MakeInput ("herobook_info");
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "herobook_info_output"))
			{
				XmlNode info = outputDoc.DocumentElement["herobook_info"];
				foreach (XmlNode n in info.SelectNodes ("hero"))
					GameData._bookData._collectedCodeSet.Add (Convert.ToInt32 (n.Attributes["person_code"].Value));
				foreach (XmlNode n in info.SelectNodes ("page"))
				{
					GameData._bookData.SetCollectedEpisodeInfo (n.Attributes["id"].Value, "prize_acquired", Convert.ToInt32 (n.Attributes["prize_acquired"].Value));
					GameData._bookData.SetCollectedEpisodeInfo (n.Attributes["id"].Value, "prize_gold", Convert.ToInt32 (n.Attributes["prize_gold"].Value));
				}

				// Raised only after the book data is filled, so listeners read the updated state.
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.HeroBookInfoOutput, outputDoc);
			}
		}
	}
}
