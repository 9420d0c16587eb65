/*
 * Drives the inventory tab: a grid of 100 slots, of which the first _eqItemStockSlotCount are
 * owned capacity, showing only items not equipped on a hero. Items can be sold one at a time from
 * a tooltip, or batched in multi-sell mode and sent as one item_sell request when that mode ends
 * or the page deactivates. Active either requests item_list or builds the CommonItem slots, whose
 * callback PostCreateItemData draws them. Server replies return as StockBuyOutput and
 * ItemSellOutput events that redraw the grid or continue a deferred shop jump.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static Pj1;

public class StockItemPage
{
	/// <summary>
	/// Init clones slots from this index up to 99 and leaves the lower indices to the prefab.
	/// </summary>
	private const int		_defaultStock = 20;
	private bool			_isActive;
	private bool			_multiSell;
	/// <summary>
	/// Holds a shop tab asked for through the top bar while a sale was pending; Invalid means none
	/// is waiting.
	/// </summary>
	private ShopCashPage.Tab	_btnTab_Plus;

	private List<ItemData.Item> _stockItemList = new List<ItemData.Item>();
	private List<CommonItem> _commonItemList = new List<CommonItem>();

	/// <summary>
	/// Items marked in multi-sell mode that have not yet been sent. It is cleared on ItemSellOutput
	/// or Deactive.
	/// </summary>
	private List<ItemData.Item>	_itemSellList = new List<ItemData.Item>();
	private GameObject		_pageGo;
	private GameObject		_scrollViewGo;
	private GameObject		_tooltipParentGo;
	private GameObject		_scrollViewItemParentGo;
	private UILabel			lbl_item_count;
	private ScrollViewFeedBackComponent _scrollFeedBack;

	public StockItemPage()
	{
	}

	public void Init(GameObject pageGo)
	{
		_pageGo = pageGo;
		_pageGo.SetActive(true);
		_scrollViewGo = _pageGo.transform.Find("scroll_view").gameObject;
		_tooltipParentGo = _pageGo.transform.parent.Find("Tooltips").gameObject;

		lbl_item_count = _pageGo.transform.Find("ItemCount/LB_boxSlotNum").GetComponent<UILabel>();
		_scrollViewItemParentGo = _scrollViewGo.transform.Find("scroll_view_item_parent").gameObject;
		Vector2 firstItemOffset = _scrollViewItemParentGo.transform.Find("ItemSlot_0").localPosition;
		
		Vector2 itemSpace = new Vector2(10, 10);
		Vector2 itemSize = new Vector2(100, 100);
		
		// Lays the slots out 8 per row at a 110-unit pitch from ItemSlot_0. For example, i = 20
		// gives column 4 and row 2, an offset of (+440, -220).
		for (int i = _defaultStock; i < 100; ++i)
		{
			int x = i % 8;
			int y = i / 8;
			
			float offsetX = ((itemSize.x + itemSpace.x) * x);
			float offsetY = ((itemSize.y + itemSpace.y) * y);
			
			GameObject itemGO = Util.CreateGameObject(_scrollViewItemParentGo.transform.Find("ItemSlot_0").gameObject);
			itemGO.name = string.Format("ItemSlot_{0}", i);
			itemGO.transform.parent = _scrollViewItemParentGo.transform.Find("ItemSlot_0").parent;
			itemGO.transform.localScale = Vector3.one;
			itemGO.transform.localPosition = new Vector3(firstItemOffset.x + offsetX, firstItemOffset.y - offsetY, 0);
		}

        _scrollFeedBack = _scrollViewGo.AddComponent<ScrollViewFeedBackComponent>();
        if (_scrollFeedBack != null)
        {
            _scrollFeedBack.Init(_scrollViewGo.GetComponent<UIScrollView>(), _scrollViewItemParentGo);
        }
		_pageGo.SetActive(false);
	}

	public void Uninit()
	{
		for (int i = 0; i < _commonItemList.Count; ++i)
		{
			_commonItemList[i].Uninit();
		}
		_commonItemList.Clear();
	
		_itemSellList.Clear();
	
		_stockItemList.Clear();
	
		lbl_item_count = null;
		_tooltipParentGo = null;
		_scrollViewGo = null;
		_pageGo = null;
	}

	public bool IsActive()
	{
		return _isActive;
	}

	public void Active()
	{
		_isActive = true;

        RefreshSellButton();
		RefreshExpandButton();

		_pageGo.SetActive(true);

		// Until the equipment list has arrived it is requested. Otherwise the slot items are
		// built, with SeleteItem as the select handler and PostCreateItemData run after creation.
		if (!GameData._itemData._eqItemDataListReceived)
		{
			Pj1.RequestWww("item_list", Protocol.ItemList.MakeInput(true, true), true);
		}
		else
		{
            CommonItem.CreatedBufferItem(_scrollViewItemParentGo, _commonItemList, null, new CommonItem.OnSelectEventHandler(SeleteItem), new CommonItem.OnCreateItemFuntor(PostCreateItemData));
		}

		// Routes the top bar's plus button through PlusHandler so that a pending sale is sent
		// before leaving for the shop.
		CommonUi._topUiOfCampPage.SetPlusHandler(PlusHandler);
	}

	public void Deactive()
	{
		_isActive = false;
		
		// Leaving the page sends any batch that is still pending.
		RequestItemSell();
		_itemSellList.Clear();

		_stockItemList.Clear();

		_pageGo.SetActive(false);
		
		CommonUi._topUiOfCampPage.SetPlusHandler(null);
	}

	public void Update()
    {
	}

	public bool OnGameEvent(GameEvent gameEvent, object eventData)
	{
		if (!IsActive())
			return false;
		
		switch (gameEvent)
		{
		case GameEvent.StockBuyOutput:
			RecieveExpandStock();
			
			return true;
		case GameEvent.ItemSellOutput:
			
			_itemSellList.Clear();
			
			// After a sale the grid is reloaded, unless a shop tab was deferred by PlusHandler; in
			// that case the shop opens and the deferral is cleared.
			if (_btnTab_Plus == ShopCashPage.Tab.Invalid)
			{
				RefreshStock();
			}
			else
			{
				CommonUi._topUiOfCampPage.GoToShop(_btnTab_Plus);
				_btnTab_Plus = ShopCashPage.Tab.Invalid;
			}
			
			return true;
		}
		
		return false;
	}
	
	public void OnClick(GameObject uiObj)
	{
		if (!IsActive())
			return;

		switch (uiObj.name)
		{
		case "Bn_expendBox":
			ConfirmExpandStock();
			break;
		case "Bn_sale":
			// Bn_sale enters multi-sell mode, and Bn_sale_on sends the batch and leaves that mode.
			_multiSell = true;
			RefreshSellButton();
			break;
		case "Bn_sale_on":
			RequestItemSell();
			break;
		}
	}

	public bool IsEnableMultiSell()
	{
		return _multiSell;
	}

	public void RequestItemSell()
	{
		// Sends only a non-empty batch but always leaves multi-sell mode. The list itself is not
		// cleared here.
		if (_itemSellList.Count > 0)
		{
			Pj1.RequestWww("item_sell", Protocol.ItemSell.MakeInput(_itemSellList), true);
		}
		
		_multiSell = false;
		RefreshSellButton();
	}

	/// <summary>
	/// Returns true to let the top bar continue. It returns false when a sale was sent first, and
	/// the ItemSellOutput handler then opens the stored tab.
	/// </summary>
	private bool PlusHandler(ShopCashPage.Tab tab)
	{
		bool requestingSell = _itemSellList.Count > 0;
		if (requestingSell)
		{
			_btnTab_Plus = tab;
			RequestItemSell();
		}
		
		return !requestingSell;
	}

	private void PostCreateItemData(ArrayList arrayList)
	{
        for (int i = 0; i < _commonItemList.Count; i++)
        {
            // Gives each slot a drag-scroll so that dragging on an item scrolls the view.
            _commonItemList[i].GetItemObject().AddComponent<UIDragScrollView>().scrollView = _scrollViewGo.GetComponent<UIScrollView>();
        }
		RefreshStock();
	}

	private void RefreshStock()
	{
        Transform transform = _scrollViewGo.transform;

		UpdateData();
		UpdateDraw();

        if (_scrollFeedBack != null)
        {
            // The feedback search range covers the owned slots unless IsFullStock is true, in
            // which case it covers the item count.
            if (!GameData._itemData.IsFullStock())
            {
                _scrollFeedBack.SetSearchRange(0, GameData._itemData._eqItemStockSlotCount);
            }
            else
            {
                _scrollFeedBack.SetSearchRange(0, _stockItemList.Count);
            }

            _scrollFeedBack.UpdatePos();
        }
	}

	void UpdateData()
	{
		// A fresh list of items with no hero (_heroId 0) replaces the old one, which also drops
		// items removed locally by ItemSellTemp.
		_stockItemList = new List<ItemData.Item>();

		foreach (ItemData.Item itemdata in GameData._itemData._eqItemDataList)
		{
			if (itemdata._heroId == 0)
				_stockItemList.Add(itemdata);
		}
	}

	void UpdateDraw()
	{
		for (int i = 0; i < _commonItemList.Count; ++i)
        {
			// Slot i shows the i-th item or stays empty, and slots at or beyond the owned count
			// are flagged OverStack.
			if (i < _stockItemList.Count)
            {
                ItemData.Item item = _stockItemList[i];
                _commonItemList[i].SetItem(item, true, 0);

			}
			else
			{
				_commonItemList[i].SetItem(null, true);
			}

			if (i < GameData._itemData._eqItemStockSlotCount)
			{
				_commonItemList[i].OverStack(false);
			}
			else
			{
				_commonItemList[i].OverStack(true);
			}
		}
	
		if (!GameData._itemData.IsFullStock())
        {
			for (int i = 0; i < _commonItemList.Count; ++i)
			{
				if (i < GameData._itemData._eqItemStockSlotCount)
				{
					_commonItemList[i].Active();
				}
				else
				{
					_commonItemList[i].Deactive();
				}
			}
		}
        else
        {
			// When full, the active slots extend to the larger of the item count and the slot
			// count. For example, 33 items in 30 slots activate slots 0 to 32.
			int iMax = _stockItemList.Count;
			if (_stockItemList.Count < GameData._itemData._eqItemStockSlotCount)
            {
				iMax = GameData._itemData._eqItemStockSlotCount;
			}
			
			for (int i = 0; i < _commonItemList.Count; ++i)
			{
				if (i < iMax)
				{
					_commonItemList[i].Active();
				}
				else
				{
					_commonItemList[i].Deactive();
				}
			}
		}

		// Shows "(items/slots)", red when over capacity, for example (33/30).
		string str = string.Format("({0}/{1})", _stockItemList.Count, GameData._itemData._eqItemStockSlotCount);
		lbl_item_count.text = str;
		
		if (_stockItemList.Count > GameData._itemData._eqItemStockSlotCount)
		{
			lbl_item_count.color = Color.red;
		}
		else
		{
			lbl_item_count.color = Color.white;
		}

		RefreshResInfo();
	}

	private void RefreshResInfo()
	{
        CommonUi._topUiOfCampPage.UpdateCash();
	}

	private void RefreshExpandButton()
	{
		// Expansion is offered only below 100 slots, the size of the grid Init builds.
		bool isEnable = GameData._itemData._eqItemStockSlotCount < 100;
		_pageGo.transform.Find("Bn_expendBox").gameObject.SetActive(isEnable);
		_pageGo.transform.Find("Bn_expendBox_Disable").gameObject.SetActive(!isEnable);
	}
	
	private void RefreshSellButton()
	{
		_pageGo.transform.Find("Bn_sale").gameObject.SetActive(!_multiSell);
		_pageGo.transform.Find("Bn_sale_on").gameObject.SetActive(_multiSell);
		// Text_001 is visible only in multi-sell mode.
		_pageGo.transform.Find("Text_001").gameObject.SetActive(_multiSell);
	}
	
	private void SeleteItem(CommonItem selectItem)
	{
		// An empty slot is simply deselected.
		if (selectItem.IsEmpty() == true)
		{
			selectItem.DeselectedItem();
			return;
		}

		// Any open item tooltip is removed before a new one is shown.
		if (_tooltipParentGo.transform.Find("ItemInfo") != null)
		{
			CommonUi.TooltipRemove(_tooltipParentGo.transform.Find("ItemInfo").gameObject, true);
		}

		ItemData.Item	item = selectItem.GetItemData();
	
		if (_multiSell == false)
		{
			CommonTooltip	equipTooltip = new CommonTooltip();
			equipTooltip.Init(_tooltipParentGo, CommonUi._tooltipRightPos, false, false);
			
			// The sell action of this tooltip is the RequestItemSell(CommonTooltip) overload,
			// which sells just this item.
			equipTooltip.SetFrameItemInfo(new CommonItemInfo(), item, null, null, null, TextMacro.TextUI.Text_판매, null, null, null, RequestItemSell, null);
		}
        else
        {
			selectItem.DeselectedItem();
			
			// Items below grade 4 join the batch at once. Others first need confirmation in
			// message box 102, whose ResultMsgBox receives the item as data2.
			if (item._grade < 4)
			{
				ItemSellTemp(item);
			}
			else
			{
				CommonUi._basicMsgBox.Activate(ResultMsgBox, 102, null, null, item);
			}
		}
	}

	void ItemSellTemp(ItemData.Item item)
	{
		// Takes the item out of the shown list and credits its price to silver before the server
		// replies. ItemSellOutput later reloads the list from GameData through RefreshStock.
		_itemSellList.Add(item);
		
		for (int i = 0; i < _stockItemList.Count; i++)
		{
			if (item._id == _stockItemList[i]._id)
			{
				_stockItemList.RemoveAt(i);
				break;
			}
		}
		
		UpdateDraw();

		// The search range covers whichever is larger, the item count or the slot count.
		if (_stockItemList.Count > GameData._itemData._eqItemStockSlotCount)
		{
			_scrollFeedBack.SetSearchRange(0, _stockItemList.Count);
		}
		else
		{
			_scrollFeedBack.SetSearchRange(0, GameData._itemData._eqItemStockSlotCount);
		}
		
		long dropSilver = ItemUtil.GetIntValue(item._code.ToString(), ItemUtil.DbAtrbBase.type);
		int itemLevel = ItemUtil.GetIntValue(item._code.ToString(), ItemUtil.DbAtrbBase.reqLv);
		int itemGrade = ItemUtil.GetIntValue(item._code.ToString(), ItemUtil.DbAtrbBase.grade);
		// The price is derived from the item's required level and grade and truncated to int.
		int sumPrice =  (int)HtCore.EvalItemPrice(itemLevel, itemGrade);
		
		int addSilver = GameData._userData._silver;
		addSilver += sumPrice;
		GameData._userData._silver = addSilver;
		Pj1._soundMgr.AddSound("sfx_coin_drop", false);
	}
	
	private void ConfirmExpandStock()
	{
		int gold = GameData._itemData.GetCurStockSlotGold();

		// Message box 68 asks to confirm the gold cost; the "Expand" tag routes the answer in
		// ResultMsgBox.
		CommonUi._basicMsgBox.Activate(ResultMsgBox, 68, null, null, "Expand", BasicMsgBox.Icon.Gold, gold.ToString());
	}

	private void RequestExpandStock()
	{
		int gold = GameData._itemData.GetCurStockSlotGold();

		if (GameData._userData._gold >= gold)
        {
			Pj1.RequestWww("item_stock_buy", Protocol.StockBuy.MakeInput((gold).ToString()), true);
		}
        else
        {
			CommonUi._basicMsgBox.Activate(ResultMsgBox, 70, null, null, "Buy_Gold");
		}
	}
	
	private void RecieveExpandStock()
	{
		ExpandStock();
	}

	private void ExpandStock()
	{
		// Re-enables the five slots just below the updated slot count. For example, a count of 25
		// activates slots 20 to 24, and everything from 25 on is disabled.
		for (int i = GameData._itemData._eqItemStockSlotCount - 5; i < GameData._itemData._eqItemStockSlotCount; i++)
		{
			_commonItemList[i].Active();
		}
		
		for (int i = GameData._itemData._eqItemStockSlotCount; i < _commonItemList.Count; i++)
		{
			_commonItemList[i].Deactive();
		}

		UpdateDraw();
		
		RefreshExpandButton();
		
		if (_scrollFeedBack != null)
		{
			if (!GameData._itemData.IsFullStock()) 
            {
				_scrollFeedBack.SetSearchRange(0, GameData._itemData._eqItemStockSlotCount);
			}
            else 
            {
				_scrollFeedBack.SetSearchRange(0, _stockItemList.Count);
			}
		}
	}

	private void RequestItemSell(CommonTooltip clickEquip)
	{
		// Sells just the tooltip's item, looked up again by its id in GameData.
		uint Id = clickEquip.GetItemFrame().GetItem()._id;

		List<ItemData.Item> sellList = new List<ItemData.Item>();
		sellList.Add(GameData.GetEqItemData(Id));

		Pj1.RequestWww("item_sell", Protocol.ItemSell.MakeInput(sellList), true);
		
		CommonUi.TooltipRemove(_tooltipParentGo.transform.Find("ItemInfo").gameObject, true);
	}

	void ResultMsgBox(BasicMsgBox.Button btn, object data1, object data2)
	{
		// Only Button02 acts. A string in data2 picks expand or buy gold, while an item in data2
		// is a confirmed high-grade sale.
		if (btn == BasicMsgBox.Button.Button02)
		{
			if (data2 is string)
			{
				string str = data2 as string;
				if (str == "Expand")
				{
					RequestExpandStock();
				}
				else if (str == "Buy_Gold")
				{
					// Switches the current stage page to the gold tab of ShopCashPage and records
					// this page as the one to return to.
					ShopCashPage shopCashPage = Pj1._gameMgr._stageMgr._curStage._pageTable["ShopCashPage"] as ShopCashPage;
					shopCashPage._tabPage = ShopCashPage.Tab.Gold;
					shopCashPage.Activate();
					
					Pj1._gameMgr._stageMgr._curStage._curPage = shopCashPage;
					
					UiUtil.PreviousPage = _pageGo;
				}
			}
			else if (data2 is ItemData.Item)
			{
				ItemData.Item item = data2 as ItemData.Item;
				
				ItemSellTemp(item);
			}
		}
	}
}
