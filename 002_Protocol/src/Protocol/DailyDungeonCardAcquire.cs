namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the daily dungeon card pick-up call.
	/// </summary>
	public class DailyDungeonCardAcquire
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "dailydungeon_card_acquire_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				ItemList.SetCardList (node["cardlist"]);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.DailyDungeonCardAcquireOutput, outputDoc);
			}
		}
	}
}
