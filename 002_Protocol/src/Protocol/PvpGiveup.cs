namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the pvp give-up call.
	/// </summary>
	public class PvpGiveup
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "pvp_giveup_output", Pj1.GameEvent.PvpGiveupOutput, "pvp_info", PvpInfo.SetPvpInfo);
		}
	}
}
