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
			Common.RaiseIfSuccess (outputDoc, "dailydungeon_card_acquire_output", Pj1.GameEvent.DailyDungeonCardAcquireOutput, "cardlist", ItemList.SetCardList);
		}
	}
}
