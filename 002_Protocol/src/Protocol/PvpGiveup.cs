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
			if (Common.IsSuccess (outputDoc, "pvp_giveup_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				PvpInfo.SetPvpInfo (node["pvp_info"]);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.PvpGiveupOutput, outputDoc);
			}
		}
	}
}
