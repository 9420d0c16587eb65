namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the item upgrade call.
	/// </summary>
	public class ItemUpgrade
	{
		public static XmlDocument MakeInput (uint itemId)
		{
			return Common.MakeInput ("item_upgrade", "id", itemId.ToString ());
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "item_upgrade_output", Pj1.GameEvent.ItemUpgradeOutput, "itemlist", ItemList.SetItemList);
		}
	}
}
