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
			if (Common.IsSuccess (outputDoc, "pvp_today_reset_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				PvpInfo.SetPvpInfo (node["pvp_info"]);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.PvpRetryOutput, outputDoc);
			}
		}
	}
}
