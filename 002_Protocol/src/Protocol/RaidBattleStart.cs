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
			Common.RaiseIfSuccess (outputDoc, "raid_battle_start_output", Pj1.GameEvent.RaidBattleStartOutput);
		}
	}
}
