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
			if (Common.IsSuccess (outputDoc, "dispatch_reduce_time_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				DispatchList.SetSlotList (node["dispatch_list"]);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.DispatchReduceTimeOutput, outputDoc);
			}
		}
	}
}
