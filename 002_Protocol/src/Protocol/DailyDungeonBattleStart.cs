namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the daily dungeon battle start call.
	/// </summary>
	public class DailyDungeonBattleStart
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "dailydungeon_battle_start_output", Pj1.GameEvent.DailyDungeonBattleStartOutput);
		}
	}
}
