namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the daily dungeon cherry pick-up call.
	/// </summary>
	public class DailyDungeonCherryAcquire
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "dailydungeon_cherry_acquire_output", Pj1.GameEvent.DailyDungeonCherryAcuqireOutput);
		}
	}
}
