/*
 * Top-level warehouse page hosting the item and card sub-pages. Init loads the UI prefab and
 * builds both sub-pages. Activate shows the top bar and opens TabPage, where anything other than
 * Card opens the item tab. Events and clicks are passed to both sub-pages, which ignore them while
 * inactive. Closing during multi-sell sends the batch first and finishes closing when
 * ItemSellOutput arrives.
 */
using UnityEngine;

using static Pj1;

public class StockPage2 : BasePage
{
	public enum Tab
	{
		Invalid,
		Item,
		Card
	}
	
	GameObject		_btn_item_on;
	GameObject		_btn_item_off;
	GameObject		_btn_card_on;
	GameObject		_btn_card_off;

	public GameObject		_pageGo;

	StockItemPage			_stockItemPage;
	StockCardPage			_stockCardPage;
	/// <summary>
	/// Set by Close so that the next ItemSellOutput completes a deferred close.
	/// </summary>
	bool					_isClose;

	/// <summary>
	/// Tab to open on the next Activate. Deactivate resets it to Invalid, which opens the item tab.
	/// </summary>
	public	StockPage2.Tab			TabPage {get; set;}

	public override string	GetPageName()
	{
		return "StockPage2";
	}
	
	public override void	Init()
	{
		base.Init();

		_pageGo = Util.AddUiPage(14, "UiPage/UI_Stock");

		_pageGo.SetActive(false);

		_btn_item_on = _pageGo.transform.Find("Anchor/Tab_Bn/Bn_item_On").gameObject;
		_btn_item_off = _pageGo.transform.Find("Anchor/Tab_Bn/Bn_item_Off").gameObject;
		_btn_card_on = _pageGo.transform.Find("Anchor/Tab_Bn/Bn_card_On").gameObject;
		_btn_card_off = _pageGo.transform.Find("Anchor/Tab_Bn/Bn_card_Off").gameObject;

		_stockItemPage = new StockItemPage();
		_stockItemPage.Init(_pageGo.transform.Find("Anchor/item").gameObject);
		_stockCardPage = new StockCardPage();
		_stockCardPage.Init(_pageGo.transform.Find("Anchor/card").gameObject);
		
		TabPage = Tab.Invalid;
	}
	
	public override void	Uninit()
	{
		if (_isInit == false)
			return;
	
		base.Uninit();
		
		_stockItemPage.Uninit();
		_stockItemPage = null;
		_stockCardPage.Uninit();
		_stockCardPage = null;

		_btn_item_on = null;
		_btn_item_off = null;
		
		_btn_card_on = null;
		_btn_card_off = null;

		Object.Destroy(_pageGo);
		_pageGo = null;
	}

	public override void	Activate()
    {
		// The page is built lazily on first activation.
		if (_isInit == false)
			Init();

		base.Activate(); 

		_isClose = false;
		
		CommonUi._topUiOfCampPage.Active(_pageGo.layer, TextMacro.TextUI.Text_창고);
		CommonUi._topUiOfCampPage.ActiveCashInfo();

		_pageGo.SetActive(true);
		TabPageMgr(TabPage);
	}
	
	public override void	Deactivate()
    {
		base.Deactivate();

		_isClose = false;
		TabPage = Tab.Invalid;

		_pageGo.SetActive(false);
		
		// Deactivating the item page also sends any pending sell batch.
		_stockItemPage.Deactive();
		_stockCardPage.Deactive();
		
		CommonUi._topUiOfCampPage.Deactive();
		CommonUi.TooltipClear();
	}

	public override void Update()
	{
		if (IsActive())
			base.Update();

		_stockCardPage.Update();
	}
	
	public override bool	OnGameEvent(GameEvent gameEvent, object eventData)
    {
		bool consumed = false;

		switch (gameEvent)
		{
		case GameEvent.ItemSellOutput:
			if (_isClose)
			{
				Close();
			}
			consumed = true;
			break;
		}
        // Both sub-pages receive every event, and the value returned is the card page's answer.
        consumed = _stockItemPage.OnGameEvent(gameEvent, eventData);
        consumed = _stockCardPage.OnGameEvent(gameEvent, eventData);

		return consumed;
	}
	
	public override void	OnClick(GameObject uiObj)
	{
		if (!IsActive())
			return;

		base.OnClick(uiObj);
		
		switch (uiObj.name)
		{
		case "Bn_Close":
			Close();
			break;
		case "Bn_Help":
			CommonUi._basicMsgBox.AtiveHelp(BasicMsgBox.Page.창고);
			break;
			
		// Only the Off buttons switch tabs; the On button marks the tab already shown.
		case "Bn_item_Off":
			TabPageMgr(Tab.Item);
			break;
		case "Bn_card_Off":
			TabPageMgr(Tab.Card);
			break;
		default:
			break;
		}

		// The sub-pages see every click as well, including the tab and close buttons.
		if (_stockItemPage != null)
			_stockItemPage.OnClick(uiObj);
		
		if (_stockCardPage != null)
			_stockCardPage.OnClick(uiObj);
	}

	public override void	Close()
	{
		base.Close();

		_isClose = true;

		// With multi-sell on, the batch is sent and the close waits. RequestItemSell turns
		// multi-sell off, so the Close that OnGameEvent calls on ItemSellOutput takes the other
		// branch.
		if (_stockItemPage.IsEnableMultiSell())
        {
			_stockItemPage.RequestItemSell();
		}
        else
        {
			// Deactivates only when a previous page is recorded, then moves on to CampMainPage.
			if (UiUtil.PreviousPage != null)
				Deactivate();
			
			SetNextPage("CampMainPage");
		}
	}

	void TabButtonMgr(GameObject uiObj)
	{
		// For each tab, the Off button is hidden and the On button shown when that tab is the
		// chosen one.
		bool isItem = uiObj == _btn_item_off;
		bool isCard = uiObj == _btn_card_off;

		_btn_item_off.SetActive(!isItem);
		_btn_item_on.SetActive(isItem);

		_btn_card_off.SetActive(!isCard);
		_btn_card_on.SetActive(isCard);
	}

	void TabPageMgr(Tab tab)
	{
		// Only Card opens the card tab; Item and Invalid both open the item tab.
		if (tab == Tab.Card)
		{
			_stockItemPage.Deactive();
			_stockCardPage.Active();
			TabButtonMgr(_btn_card_off);
		}
		else
		{
			_stockCardPage.Deactive();
			_stockItemPage.Active();
			TabButtonMgr(_btn_item_off);
		}
	}
}
