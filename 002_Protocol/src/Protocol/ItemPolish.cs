namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the item polish call.
	/// </summary>
	public class ItemPolish
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "item_polish_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				ItemList.SetItemList (node["itemlist"]);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.ItemPolishOutput, outputDoc);
			}
		}
	}
}
