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
			Common.RaiseIfSuccess (outputDoc, "card_acquire_output", Pj1.GameEvent.CardAcquireOutput, "cardlist", ItemList.SetCardList);
		}
	}
}
