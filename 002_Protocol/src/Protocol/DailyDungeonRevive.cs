namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the daily dungeon hero revive call.
	/// </summary>
	public class DailyDungeonRevive
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "dailydungeon_revive_output", Pj1.GameEvent.DailyDungeonReviveOutput, "herolist", HeroUpdate.SetHeroList);
		}
	}
}
