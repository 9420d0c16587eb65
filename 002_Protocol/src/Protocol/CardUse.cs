namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the using a tactical card in a dungeon call.
	/// </summary>
	public class CardUse
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "card_use_output", Pj1.GameEvent.CardUseOutput, "cardlist", ItemList.SetCardList);
		}
	}
}
