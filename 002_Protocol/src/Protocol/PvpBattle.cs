namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the pvp battle call.
	/// </summary>
	public class PvpBattle
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "pvp_battle_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.PvpBattleOutput, outputDoc);
		}
	}
}
