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
			Common.RaiseIfSuccess (outputDoc, "dailydungeon_card_use_output", Pj1.GameEvent.DailyDungeonCardUseOutput, "cardlist", ItemList.SetCardList);
		}
	}
}
