namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the pvp battle start call.
	/// </summary>
	public class PvpBattleStart
	{
		public static XmlDocument MakeInput (string targetId)
		{
			return Common.MakeInput ("pvp_battle_start", "target_id", targetId);
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "pvp_battle_start_output", Pj1.GameEvent.PvpBattleStartOutput);
		}
	}
}
