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
			XmlDocument inputDoc = new XmlDocument ();
			XmlNode command = Common.WriteInputHeader (inputDoc, "item_stock_buy_input", true, true);

			XmlElement item_stock_buy = command.AppendChild (inputDoc.CreateElement ("item_stock_buy")) as XmlElement;
			item_stock_buy.SetAttribute ("gold", gold);

			return inputDoc;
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
