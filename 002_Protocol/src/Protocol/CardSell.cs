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
			XmlDocument inputDoc = new XmlDocument ();
			XmlNode command = Common.WriteInputHeader (inputDoc, "card_sell_input", true, true);

			XmlElement card_sell = command.AppendChild (inputDoc.CreateElement ("card_sell")) as XmlElement;
			card_sell.SetAttribute ("code", cardCode.ToString ());
			card_sell.SetAttribute ("count", count.ToString ());

			return inputDoc;
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "card_sell_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				ItemList.SetCardList (node["cardlist"]);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.CardSellOutput, outputDoc);
			}
		}
	}
}
