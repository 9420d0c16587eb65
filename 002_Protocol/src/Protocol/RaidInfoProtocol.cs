namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the raid info call.
	/// </summary>
	public class RaidInfoProtocol
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "raid_info_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.RaidInfoOutput, outputDoc);
		}
	}
}
