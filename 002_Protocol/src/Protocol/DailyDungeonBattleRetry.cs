namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the daily dungeon battle retry call.
	/// </summary>
	public class DailyDungeonBattleRetry
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "dailydungeon_battle_retry_output", Pj1.GameEvent.DailyDungeonBattleRetryOutput);
		}
	}
}
