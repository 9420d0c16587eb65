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
			if (Common.IsSuccess (outputDoc, "pvp_life_restore_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				PvpInfo.SetPvpInfo (node["pvp_info"]);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.PvpLifeRestoreOutput, outputDoc);
			}
		}
	}
}
