/*
 * Holds the client's item state: the equipment list, the stock slot count, per-slot gold prices
 * read from XML, and the upgrade config. IsFullStock and GetCurStockSlotGold read the shared
 * GameData._itemData instance, not this object. Only items whose _heroId is 0 count toward the
 * stock limit. Sort puts items with a nonzero _heroId first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class ItemData {
	public ArrayList _eqItemDataList = new ArrayList();
	public int _eqItemStockSlotCount = 10;

	Dictionary<int, int> _stockSlotGoldDic = new Dictionary<int, int>();
	
	public void SetStockSlotGold(XmlNode node) {
		// Each item_stock child must carry number and gold attributes. A missing attribute comes
		// back null and throws here. A repeated number overwrites the earlier price.
		XmlNodeList xmlNodeList = node.SelectNodes("item_stock");
		foreach (XmlNode stockNode in xmlNodeList) {
			int stockKey = System.Convert.ToInt32(stockNode.Attributes["number"].Value);
			int stockValue = System.Convert.ToInt32(stockNode.Attributes["gold"].Value);
			_stockSlotGoldDic[stockKey] = stockValue;
		}
	}

	public void SetStockSlotGold(int key, int value) {
		_stockSlotGoldDic[key] = value;
	}

	public int GetStockSlotGold(int key) {
		if ( _stockSlotGoldDic.ContainsKey(key) ) {
			return _stockSlotGoldDic[key];
		}
		// Unknown keys cost 0.
		return 0;
	}

	public int GetCurStockSlotGold() { 
		// Integer division truncates toward zero. A slot count of 30 gives (30-20)/5 = 2, so key 3
		// is looked up; a count of 22 gives 0 and key 1.
		int n = (GameData._itemData._eqItemStockSlotCount-20) / 5;
		return GetStockSlotGold(n+1);
	}

    public bool _eqItemDataListReceived = false;
	public ArrayList _lostItemDataList = new ArrayList();
	
	public long _itemUpgradeCoolTimeTargetTime = 0;
	public bool _itemUpgradeDisabled = false;
	public ItemUpgradeConfig _itemUpgradeConfig = new ItemUpgradeConfig();
	public Hashtable _cardCntTable = new Hashtable();

	public bool IsFullStock() {
		int storedItemCount = 0;
		foreach ( Item item in GameData._itemData._eqItemDataList ) {
			if ( item._heroId == 0 ) {
				storedItemCount++;
			}
		}
		return storedItemCount >= GameData._itemData._eqItemStockSlotCount;
	}

	public void Add(Item item) {
		_eqItemDataList.Add(item);
	}

	public class Item {
		public enum ItemCategory {
			Equip = 0,
			Card = 1,
			Cherry = 2,
		}

		public ItemCategory _itemCategory;
		public uint _id = 0;
		public uint _code = 0;
		public int _level = 0;
		public int _price = 0;
		public int _grade = 0;
		public uint _heroId = 0;
		public bool _isLocked = false;
		public bool _isInvalid = false;

		List<Polish> _polishList = new List<Polish>();


		public string _part = string.Empty;
		
		public Item() {
		}
		
		public Item(uint itemCode, int itemLevel) {
			_code = itemCode;
			_level = itemLevel;
		}

		public Item(uint itemId, uint itemCode, int itemLevel) {
			_id = itemId;
			_code = itemCode;
			_level = itemLevel;
		}
		
		public bool IsBoostAvailable() {
			int nextLevel = _level+1;
			// For example, code 1234 at level 3 checks the key made from "1234" and "4".
			string key = TableData.MakeKey(_code.ToString(), nextLevel.ToString());
			return TableData.IsExist("db_itemUpgrade", key);
		}

		public void AddPolish(Polish polish) {
			_polishList.Add(polish);
		}

		public void SetPolish(List<Polish> polishList) {
			// Stores the caller's list itself, so later edits through either reference are shared.
			_polishList = polishList;
		}
		
		public Polish GetPolish(int index) {
			if ( index < _polishList.Count )
				return _polishList[index];
			// An out-of-range index asserts and returns null.
			Util.Assert(false, string.Format("Polish List Count {0} / Get Index {1}", _polishList.Count, index) );
			return null;
		}

		public List<Polish> GetPolish() {
			return _polishList;
		}
		
		public static void Sort(ArrayList itemDataList) {
			for (int i = 0; i < itemDataList.Count; i++) {
				for (int j = i + 1; j < itemDataList.Count; j++){
					Item item0 = (itemDataList[i] as Item);
					Item item1 = (itemDataList[j] as Item);
					
					Util.Assert( (!item0._isInvalid && !item1._isInvalid), string.Empty );
					
					bool bSwap = false;

					// Swaps only when the later item has a hero and the earlier one has none, so
					// hero-assigned items end up first. Items in the zero group can change order:
					// [A0, B0, C1] becomes [C1, B0, A0].
					if ( item0._heroId != 0 || item1._heroId != 0 ) {
						if ( item1._heroId != 0 && item0._heroId == 0 ) {
							bSwap = true;
						}
					}
					
					if (bSwap) {
						itemDataList[i] = item1;
						itemDataList[j] = item0;
					}
				}
			}		
		}
	}

}
