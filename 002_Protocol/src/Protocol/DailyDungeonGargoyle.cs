namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the daily dungeon gargoyle call.
	/// </summary>
	public class DailyDungeonGargoyle
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "dailydungeon_gargoyle_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.DailyDungeonGargoyle, outputDoc);
		}
	}
}
