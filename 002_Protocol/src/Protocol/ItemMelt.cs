namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the item melt (extraction) call.
	/// </summary>
	public class ItemMelt
	{
		public static XmlDocument MakeInput (System.Collections.Generic.List<ItemData.Item> itemList)
		{
			return ItemSell.MakeInput (itemList, "item_melt");
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "item_melt_output", Pj1.GameEvent.ItemExtractOutput, "item_melt", ItemSell.RemoveItems);
		}
	}
}
