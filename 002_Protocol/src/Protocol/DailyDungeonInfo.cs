namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the daily dungeon info call.
	/// </summary>
	public class DailyDungeonInfo
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "dailydungeon_info_output", Pj1.GameEvent.DailyDungeonInfoOutput);
		}
	}
}
