namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the daily dungeon card use call.
	/// </summary>
	public class DailyDungeonCardUse
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "dailydungeon_card_use_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				ItemList.SetCardList (node["cardlist"]);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.DailyDungeonCardUseOutput, outputDoc);
			}
		}
	}
}
