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
			Common.RaiseIfSuccess (outputDoc, "dailydungeon_gargoyle_output", Pj1.GameEvent.DailyDungeonGargoyle);
		}
	}
}
