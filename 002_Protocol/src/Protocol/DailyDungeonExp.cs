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
			if (Common.IsSuccess (outputDoc, "dailydungeon_exp_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				HeroUpdate.SetHeroList (node["herolist"]);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.DailyDungeonExpOutput, outputDoc);
			}
		}
	}
}
