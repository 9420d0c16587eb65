namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the tactical card gamble call.
	/// </summary>
	public class CardGamble
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "card_gamble_output", Pj1.GameEvent.CardGambleOutput, "cardlist", ItemList.SetCardList);
		}
	}
}
