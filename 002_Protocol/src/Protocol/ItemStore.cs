namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the item store list call.
	/// </summary>
	public class ItemStore
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "item_store_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.ItemStoreOutput, outputDoc);
		}
	}
}
