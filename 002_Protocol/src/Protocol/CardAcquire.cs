namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the taking a tactical card found on a dungeon node call.
	/// </summary>
	public class CardAcquire
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "card_acquire_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				ItemList.SetCardList (node["cardlist"]);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.CardAcquireOutput, outputDoc);
			}
		}
	}
}
