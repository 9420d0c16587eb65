namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the daily dungeon start call. The reply is kept as map init data.
	/// </summary>
	public class DailyDungeonStart
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "dailydungeon_start_output"))
			{
				GameData._dungeonData._mapInitXmlData = outputDoc;
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.DailyDungeonStartOutput, outputDoc);
			}
		}
	}
}
