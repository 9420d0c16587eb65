namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the map clear prize call.
	/// </summary>
	public class MapClearPrize
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "map_clear_prize_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				HeroUpdate.SetHeroList (node["herolist"]);
				ItemList.SetItemList (node["itemlist"]);
				ItemList.SetCardList (node["cardlist"]);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.MapClearPrizeOutput, outputDoc);
			}
		}
	}
}
