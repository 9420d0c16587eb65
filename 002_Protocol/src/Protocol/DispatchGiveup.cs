namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the dispatch give-up call.
	/// </summary>
	public class DispatchGiveup
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "dispatch_giveup_output", Pj1.GameEvent.DispatchGiveupOutput, "dispatch_list", DispatchList.SetSlotList);
		}
	}
}
