/*
 * Three tab panels are switched by name, with the current tab in _tab and the extract picks in
 * _extractList. ShowTab clears the picks, sets the list view and then calls ShowItems and Draw.
 * Item picks, button clicks and server replies each end in Draw, so the panel always shows the
 * current pick. Polish and extract only send requests; their replies come back as game events that
 * reload the list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The blacksmith: the item list (stock or worn items, BlacksmithItemListView) and three tabs. Enchant
/// (ItemEnchantPage) and polish work on the picked item, ItemEnchantPage.ActiveSelectItemId; extract
/// breaks the picked stock items into scoch stones. It opens on the enchant tab. Opened over another
/// page (the hero page), it goes back there when closed.
/// </summary>
public class ShopBlacksmithPage : BasePage
{
	/// <summary>
	/// Each name is used both as the suffix of a panel path "Anchor/Page_&lt;tab&gt;" and of a
	/// button "Bn_Tab_&lt;tab&gt;". The first entry is the tab that Activate opens.
	/// </summary>
	static readonly string[] kTabs = { "Enchant", "Polish", "Extract" };

	GameObject _pageGo;
	ItemEnchantPage _itemEnchantPage;
	BlacksmithItemListView _listView;
	string _tab;
	/// <summary>
	/// This list is cleared on every tab change and after each handled reply, so picks never carry
	/// over.
	/// </summary>
	List<ItemData.Item> _extractList = new List<ItemData.Item>();
	string _returnPageName;

	public override string GetPageName()
	{
		return "ShopBlacksmithPage";
	}

	public override void Init()
	{
		base.Init();
		_pageGo = Util.AddUiPage("UiPage/UI_ShopBlacksmithPage");
		_itemEnchantPage = new ItemEnchantPage();
		_itemEnchantPage.Init(_pageGo.transform.Find("Anchor/Page_Enchant").gameObject);
		// The list view is added as a component at run time, and its picks arrive in OnSelectItem.
		_listView = _pageGo.transform.Find("Anchor/ItemList").gameObject.AddComponent<BlacksmithItemListView>();
		_listView.Init(_listView.gameObject);
		_listView.SetSelectHandler(OnSelectItem);
		_pageGo.SetActive(false);
	}

	public override void Uninit()
	{
		if (!_isInit)
			return;
		base.Uninit();
		_itemEnchantPage.Uninit();
		_listView.Uninit();
		Object.Destroy(_pageGo);
		_pageGo = null;
	}

	public override void Activate()
	{
		base.Activate();
		// The return page is chosen again on each activation: "HeroPage" when there is a previous
		// page, else "CampMainPage". Close reads it.
		_returnPageName = UiUtil.PreviousPage != null ? "HeroPage" : "CampMainPage";
		_pageGo.SetActive(true);
		_listView.Active();
		ShowTab(kTabs[0]);
		CommonUi._topUiOfCampPage.Active(_pageGo.layer, TextMacro.TextUI.Text_대장간);
		CommonUi._topUiOfCampPage.ActiveCashInfo();
		CommonUi._topUiOfCampPage.ActiveScochStonePoint();
	}

	public override void Deactivate()
	{
		base.Deactivate();
		_itemEnchantPage.Deactive();
		_listView.Deactive();
		CommonUi._topUiOfCampPage.Deactive();
		_pageGo.SetActive(false);
	}

	void ShowTab(string tab)
	{
		_tab = tab;
		// Only the panel whose name matches the tab stays active.
		foreach (string t in kTabs)
			_pageGo.transform.Find("Anchor/Page_" + t).gameObject.SetActive(t == tab);
		_extractList.Clear();
		if (tab == "Extract")
			_listView.ViewExtract();
		else
			_listView.ViewChange(BlacksmithItemListView.View.Stock);
		ShowItems();
		Draw();
	}

	void ShowItems()
	{
		// The stock view lists through the no-argument ItemView. The hero view lists equipped
		// items whose _heroId is not 0.
		if (_listView.ViewType == BlacksmithItemListView.View.Stock)
			_listView.ItemView();
		else
			_listView.ItemView(0, GameData._itemData._eqItemDataList.Cast<ItemData.Item>().Where(i => i._heroId != 0).ToList());
	}

	void Draw()
	{
		Transform tr = _pageGo.transform.Find("Anchor/Page_" + _tab);
		if (_tab == "Enchant")
		{
			_itemEnchantPage.Active();
		}
		else if (_tab == "Polish")
		{
			// The id is ItemEnchantPage's static, so an item picked on the enchant tab is also the
			// one polished. When no item has that id, the item, the button and the text are all
			// hidden or empty.
			ItemData.Item item = GameData.GetEqItemData((uint)ItemEnchantPage.ActiveSelectItemId);
			string text = string.Empty;
			tr.Find("Item").gameObject.SetActive(item != null);
			if (item != null)
			{
				new HtItem().SetItem(tr.Find("Item").gameObject, item);
				foreach (Polish polish in item.GetPolish())
					text += string.Format("{0} +{1}\n", ItemUtil.GetAtrbTypeName((ItemUtil.Atrb)polish.Type), polish.Value);
			}
			tr.Find("Label_Polish").GetComponent<UILabel>().text = text;
			tr.Find("Bn_Polish").gameObject.SetActive(item != null);
		}
		else
		{
			tr.Find("Label_Count").GetComponent<UILabel>().text = _extractList.Count.ToString();
			// Extract can be pressed only when at least one item is picked.
			tr.Find("Bn_Extract").gameObject.SetActive(_extractList.Count > 0);
		}
	}

	/// <summary>
	/// On the extract tab a pick adds the item to the extraction or takes it out again.
	/// </summary>
	void OnSelectItem(CommonItem selectItem)
	{
		ItemData.Item item = selectItem.GetItemData();
		if (_tab != "Extract")
			ItemEnchantPage.ActiveSelectItemId = (int)item._id;
		else if (!_extractList.Remove(item))
			_extractList.Add(item);
		Draw();
	}

	public override bool OnGameEvent(Pj1.GameEvent gameEvent, object eventData)
	{
		if (!IsActive())
			return false;
		bool handled = gameEvent == Pj1.GameEvent.ItemUpgradeOutput || gameEvent == Pj1.GameEvent.ItemPolishOutput || gameEvent == Pj1.GameEvent.ItemExtractOutput;
		if (handled)
		{
			_extractList.Clear();
			ShowItems();
			Draw();
		}
		return handled;
	}

	public override void OnClick(GameObject uiObj)
	{
		if (!IsActive())
			return;
		switch (uiObj.name)
		{
		case "Bn_Close": Close(); break;
		case "Bn_Tab_Enchant":
		case "Bn_Tab_Polish":
		// Cutting "Bn_Tab_" off gives "Enchant", "Polish" or "Extract", matching kTabs.
		case "Bn_Tab_Extract": ShowTab(uiObj.name.Substring("Bn_Tab_".Length)); break;
		case "Bn_Stock_Disable":
		case "Bn_Hero_Disable":
			_listView.ViewChange(uiObj.name == "Bn_Stock_Disable" ? BlacksmithItemListView.View.Stock : BlacksmithItemListView.View.HeroEquip);
			ShowItems();
			break;
		// Its reply comes back as ItemPolishOutput in OnGameEvent.
		case "Bn_Polish": Pj1.RequestWww("item_polish", Protocol.ItemPolish.MakeInput((uint)ItemEnchantPage.ActiveSelectItemId), true); break;
		case "Bn_Extract": Pj1.RequestWww("item_melt", Protocol.ItemMelt.MakeInput(_extractList), true); break;
		// Every button not handled above goes to the enchant panel.
		default: _itemEnchantPage.OnClick(uiObj); break;
		}
	}

	public override void Close()
	{
		SetNextPage(_returnPageName);
	}
}
