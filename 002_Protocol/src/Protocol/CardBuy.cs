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
			Common.RaiseIfSuccess (outputDoc, "card_buy_output", Pj1.GameEvent.CardBuyOutput, "cardlist", ItemList.SetCardList);
		}
	}
}
