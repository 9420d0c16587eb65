namespace Protocol
{
	using System;
	using System.Xml;

	/// <summary>
	/// Client side of the item stock expansion. The reply gives the new slot count.
	/// </summary>
	public class StockBuy
	{
		public static XmlDocument MakeInput (string gold)
		{
			return Common.MakeInput ("item_stock_buy", "gold", gold);
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "item_stock_output"))
			{
				GameData._itemData._eqItemStockSlotCount = Convert.ToInt32 (outputDoc.DocumentElement["item_stock"].Attributes["stock_slot"].Value);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.StockBuyOutput, outputDoc);
			}
		}
	}
}
