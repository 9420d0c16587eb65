namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the item gamble call.
	/// </summary>
	public class ItemGamble
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "item_gamble_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				ItemList.SetItemList (node["itemlist"]);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.ItemGambleOutput, outputDoc);
			}
		}
	}
}
