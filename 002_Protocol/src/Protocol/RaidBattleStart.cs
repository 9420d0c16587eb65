namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the raid battle start call.
	/// </summary>
	public class RaidBattleStart
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "raid_battle_start_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.RaidBattleStartOutput, outputDoc);
		}
	}
}
