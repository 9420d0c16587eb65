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
			Common.RaiseIfSuccess (outputDoc, "pvp_battle_output", Pj1.GameEvent.PvpBattleOutput);
		}
	}
}
