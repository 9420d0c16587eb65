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
			Common.RaiseIfSuccess (outputDoc, "item_gamble_output", Pj1.GameEvent.ItemGambleOutput, "itemlist", ItemList.SetItemList);
		}
	}
}
