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
			XmlDocument inputDoc = new XmlDocument ();
			XmlNode command = Common.WriteInputHeader (inputDoc, "herobook_page_prize_input", true, true);

			XmlElement herobook_page_prize = command.AppendChild (inputDoc.CreateElement ("herobook_page_prize")) as XmlElement;
			herobook_page_prize.SetAttribute ("page", pageId);

			return inputDoc;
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
