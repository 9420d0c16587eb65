namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the hero book page prize call. The page shows the prize from the reply.
	/// </summary>
	public class HeroBookPrize
	{
		public static XmlDocument MakeInput (string pageId)
		{
			return Common.MakeInput ("herobook_page_prize", "page", pageId);
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "herobook_page_prize_output"))
			{
				XmlNode page = outputDoc.DocumentElement.SelectSingleNode ("herobook_page_prize/page");
				GameData._bookData.SetCollectedEpisodeInfo (page.Attributes["id"].Value, "prize_acquired", 1);

				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.HeroBookPrizeOutput, outputDoc);
			}
		}
	}
}
