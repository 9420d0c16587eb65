namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the lost item buy-back call.
	/// </summary>
	public class LostItemBuy
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "lostitem_buy_output", Pj1.GameEvent.LostItemBuyOutput, "itemlist", ItemList.SetItemList);
		}
	}
}
