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
			if (Common.IsSuccess (outputDoc, "dailydungeon_revive_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				HeroUpdate.SetHeroList (node["herolist"]);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.DailyDungeonReviveOutput, outputDoc);
			}
		}
	}
}
