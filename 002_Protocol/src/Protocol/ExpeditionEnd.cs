namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the expedition end call.
	/// </summary>
	public class ExpeditionEnd
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "expedition_end_output", Pj1.GameEvent.ExpeditionEndOutput);
		}
	}
}
