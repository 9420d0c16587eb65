namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the tactical card purchase call.
	/// </summary>
	public class CardBuy
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "card_buy_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				ItemList.SetCardList (node["cardlist"]);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.CardBuyOutput, outputDoc);
			}
		}
	}
}
