namespace Protocol
{
	using System;
	using System.Collections.Generic;
	using System.Xml;

	/// <summary>
	/// Client side of the item sale call. The page credits the silver itself; the reply's user node
	/// then sets the server's total.
	/// </summary>
	public class ItemSell
	{
		/// <summary>
		/// The items' ids under an element of the call name (the melt call sends them so too).
		/// </summary>
		public static XmlDocument MakeInput (List<ItemData.Item> itemList, string name = "item_sell")
		{
			XmlDocument inputDoc = new XmlDocument ();
			XmlNode command = Common.WriteInputHeader (inputDoc, name + "_input", true, true);

			XmlElement callNode = command.AppendChild (inputDoc.CreateElement (name)) as XmlElement;
			foreach (ItemData.Item item in itemList)
			{
				XmlElement itemNode = callNode.AppendChild (inputDoc.CreateElement ("item")) as XmlElement;
				itemNode.SetAttribute ("id", item._id.ToString ());
			}
			return inputDoc;
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "item_sell_output", Pj1.GameEvent.ItemSellOutput, "item_sell", RemoveItems);
		}

		/// <summary>
		/// Drops the item of each item child's id from the item list.
		/// </summary>
		public static void RemoveItems (XmlNode node)
		{
			if (node == null) return;

			foreach (XmlNode n in node.SelectNodes ("item"))
				GameData._itemData._eqItemDataList.Remove (GameData.GetEqItemData (Convert.ToUInt32 (n.Attributes["id"].Value)));
		}
	}
}
