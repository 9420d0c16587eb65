namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the pvp life restore call.
	/// </summary>
	public class PvpLifeRestore
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "pvp_life_restore_output", Pj1.GameEvent.PvpLifeRestoreOutput, "pvp_info", PvpInfo.SetPvpInfo);
		}
	}
}
