namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the item purchase call.
	/// </summary>
	public class ItemBuy
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "item_buy_output", Pj1.GameEvent.ItemBuyOutput, "itemlist", ItemList.SetItemList);
		}
	}
}
