namespace Protocol
{
	using System;
	using System.Xml;

	/// <summary>
	/// Client side of the item list call: the equipment items, the stock slots and their prices,
	/// and the tactical card counts. SetItemList and SetCardList apply the itemlist and cardlist
	/// nodes that the item changing replies carry.
	/// </summary>
	public class ItemList
	{
		public static XmlDocument MakeInput (bool equip, bool card)
		{
			return Common.MakeInput ("item_list", "equip", equip ? "1" : "0", "card", card ? "1" : "0");
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "item_list_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				XmlNode itemlist = node["itemlist"];
				if (itemlist != null)
				{
					// The list is replaced, so items missing from the reply are dropped.
					GameData._itemData._eqItemDataList.Clear ();
					GameData._itemData._eqItemStockSlotCount = Convert.ToInt32 (itemlist.Attributes["stock_slot"].Value);
					SetItemList (itemlist);
					GameData._itemData._eqItemDataListReceived = true;
				}
				if (node["item_stocks"] != null) GameData._itemData.SetStockSlotGold (node["item_stocks"]);
				SetCardList (node["cardlist"]);

				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.UpdateItemList, outputDoc);
			}
		}

		/// <summary>
		/// Each item node (id, code, level, hero_id, part, lock, polish children) updates the item of
		/// that id or adds it.
		/// </summary>
		public static void SetItemList (XmlNode itemlistNode)
		{
			if (itemlistNode == null) return;

			foreach (XmlNode n in itemlistNode.SelectNodes ("item"))
			{
				uint id = Convert.ToUInt32 (n.Attributes["id"].Value);
				ItemData.Item item = GameData.GetEqItemData (id);
				if (item == null)
				{
					item = new ItemData.Item ();
					item._id = id;
					GameData._itemData.Add (item);
				}
				item._code = Convert.ToUInt32 (n.Attributes["code"].Value);
				item._level = Convert.ToInt32 (n.Attributes["level"].Value);
				item._heroId = n.Attributes["hero_id"] != null ? Convert.ToUInt32 (n.Attributes["hero_id"].Value) : 0;
				item._part = n.Attributes["part"] != null ? n.Attributes["part"].Value : string.Empty;
				item._isLocked = n.Attributes["lock"] != null && n.Attributes["lock"].Value == "1";
				item._grade = ItemUtil.GetIntValue (item._code.ToString (), ItemUtil.DbAtrbBase.grade);
				item.SetPolish (UiUtil.GetPolishDataFromXml (n));
			}
		}

		/// <summary>
		/// Each card node (code, count) sets the count of that card code.
		/// </summary>
		public static void SetCardList (XmlNode cardlistNode)
		{
			if (cardlistNode == null) return;

			foreach (XmlNode n in cardlistNode.SelectNodes ("card"))
				GameData._itemData._cardCntTable[Convert.ToUInt32 (n.Attributes["code"].Value)] = Convert.ToInt32 (n.Attributes["count"].Value);
		}
	}
}
