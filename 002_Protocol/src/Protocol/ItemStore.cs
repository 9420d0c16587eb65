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
			Common.RaiseIfSuccess (outputDoc, "item_store_output", Pj1.GameEvent.ItemStoreOutput);
		}
	}
}
