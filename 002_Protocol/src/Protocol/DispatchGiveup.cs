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
			if (Common.IsSuccess (outputDoc, "dispatch_giveup_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				DispatchList.SetSlotList (node["dispatch_list"]);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.DispatchGiveupOutput, outputDoc);
			}
		}
	}
}
