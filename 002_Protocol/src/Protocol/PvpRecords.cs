namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the pvp records call.
	/// </summary>
	public class PvpRecords
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "pvp_records_output", Pj1.GameEvent.PvpRecordsOutput);
		}
	}
}
