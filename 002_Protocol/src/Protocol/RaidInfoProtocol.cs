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
			Common.RaiseIfSuccess (outputDoc, "raid_info_output", Pj1.GameEvent.RaidInfoOutput);
		}
	}
}
