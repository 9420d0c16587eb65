namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the daily dungeon end call.
	/// </summary>
	public class DailyDungeonEnd
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "dailydungeon_end_output", Pj1.GameEvent.DailyDungeonEndOutput);
		}
	}
}
