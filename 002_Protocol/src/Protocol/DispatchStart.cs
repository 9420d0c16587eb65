namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the dispatch start call.
	/// </summary>
	public class DispatchStart
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "dispatch_start_output", Pj1.GameEvent.DispatchStartOutput, "dispatch_list", DispatchList.SetSlotList);
		}
	}
}
