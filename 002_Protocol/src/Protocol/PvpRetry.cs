namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the pvp today reset call.
	/// </summary>
	public class PvpRetry
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "pvp_today_reset_output", Pj1.GameEvent.PvpRetryOutput, "pvp_info", PvpInfo.SetPvpInfo);
		}
	}
}
