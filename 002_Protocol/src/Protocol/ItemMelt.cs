namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the item melt (extraction) call.
	/// </summary>
	public class ItemMelt
	{
		public static XmlDocument MakeInput (System.Collections.Generic.List<ItemData.Item> itemList)
		{
			XmlDocument inputDoc = new XmlDocument ();
			XmlNode command = Common.WriteInputHeader (inputDoc, "item_melt_input", true, true);

			XmlElement item_melt = command.AppendChild (inputDoc.CreateElement ("item_melt")) as XmlElement;
			foreach (ItemData.Item item in itemList)
			{
				XmlElement itemNode = item_melt.AppendChild (inputDoc.CreateElement ("item")) as XmlElement;
				itemNode.SetAttribute ("id", item._id.ToString ());
			}
			return inputDoc;
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "item_melt_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				ItemSell.RemoveItems (node["item_melt"]);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.ItemExtractOutput, outputDoc);
			}
		}
	}
}
