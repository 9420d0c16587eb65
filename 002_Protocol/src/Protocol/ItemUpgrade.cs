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
			XmlDocument inputDoc = new XmlDocument ();
			XmlNode command = Common.WriteInputHeader (inputDoc, "item_upgrade_input", true, true);

			XmlElement item_upgrade = command.AppendChild (inputDoc.CreateElement ("item_upgrade")) as XmlElement;
			item_upgrade.SetAttribute ("id", itemId.ToString ());

			return inputDoc;
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "item_upgrade_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				ItemList.SetItemList (node["itemlist"]);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.ItemUpgradeOutput, outputDoc);
			}
		}
	}
}
