namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the dispatch time reduction call.
	/// </summary>
	public class DispatchReduceTime
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "dispatch_reduce_time_output", Pj1.GameEvent.DispatchReduceTimeOutput, "dispatch_list", DispatchList.SetSlotList);
		}
	}
}
