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
			if (Common.IsSuccess (outputDoc, "card_gamble_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				ItemList.SetCardList (node["cardlist"]);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.CardGambleOutput, outputDoc);
			}
		}
	}
}
