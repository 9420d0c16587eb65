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
			if (Common.IsSuccess (outputDoc, "card_use_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				ItemList.SetCardList (node["cardlist"]);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.CardUseOutput, outputDoc);
			}
		}
	}
}
