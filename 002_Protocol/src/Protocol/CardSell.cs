namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the tactical card sale call.
	/// </summary>
	public class CardSell
	{
		public static XmlDocument MakeInput (uint cardCode, int count)
		{
			return Common.MakeInput ("card_sell", "code", cardCode.ToString (), "count", count.ToString ());
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "card_sell_output", Pj1.GameEvent.CardSellOutput, "cardlist", ItemList.SetCardList);
		}
	}
}
