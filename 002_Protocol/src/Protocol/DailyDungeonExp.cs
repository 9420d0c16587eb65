namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the daily dungeon hero experience call.
	/// </summary>
	public class DailyDungeonExp
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "dailydungeon_exp_output", Pj1.GameEvent.DailyDungeonExpOutput, "herolist", HeroUpdate.SetHeroList);
		}
	}
}
