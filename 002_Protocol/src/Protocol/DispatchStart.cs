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
			if (Common.IsSuccess (outputDoc, "dispatch_start_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				DispatchList.SetSlotList (node["dispatch_list"]);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.DispatchStartOutput, outputDoc);
			}
		}
	}
}
