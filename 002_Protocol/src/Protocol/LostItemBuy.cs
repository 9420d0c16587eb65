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
			if (Common.IsSuccess (outputDoc, "lostitem_buy_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				ItemList.SetItemList (node["itemlist"]);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.LostItemBuyOutput, outputDoc);
			}
		}
	}
}
