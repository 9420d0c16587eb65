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
			if (Common.IsSuccess (outputDoc, "dailydungeon_end_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.DailyDungeonEndOutput, outputDoc);
		}
	}
}
