namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the item polish call.
	/// </summary>
	public class ItemPolish
	{
		public static XmlDocument MakeInput (uint itemId)
		{
			return Common.MakeInput ("item_polish", "id", itemId.ToString ());
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "item_polish_output", Pj1.GameEvent.ItemPolishOutput, "itemlist", ItemList.SetItemList);
		}
	}
}
