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
			if (Common.IsSuccess (outputDoc, "item_buy_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				ItemList.SetItemList (node["itemlist"]);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.ItemBuyOutput, outputDoc);
			}
		}
	}
}
