namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the pvp battle start call.
	/// </summary>
	public class PvpBattleStart
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "pvp_battle_start_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.PvpBattleStartOutput, outputDoc);
		}
	}
}
