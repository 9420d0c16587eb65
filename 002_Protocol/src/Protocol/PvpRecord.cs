namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the pvp battle records call.
	/// </summary>
	public class PvpRecord
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "pvp_battle_records_output", Pj1.GameEvent.PvpRecordOutput);
		}
	}
}
