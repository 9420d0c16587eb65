/*
 * Lists the cards held, taken from GameData._itemData._cardCntTable, in a horizontal scroll list
 * and opens a sell popup for the card picked. Init finds the prefab nodes and measures the hidden
 * sample card. Active builds a fresh HtHorScrollList and fills it through UpdateList, and Deactive
 * disposes of it again. Events and clicks are handled only while the page is active and are also
 * passed to the popup. CardSellOutput rebuilds the list so the counts reflect the sale.
 */
using UnityEngine;
using System.Collections.Generic;
using static Pj1;

public class StockCardPage
{
	/// <summary>
	/// Holds the codes of cards with a positive count, in ascending code order. It is rebuilt on
	/// each UpdateList.
	/// </summary>
	private readonly List<uint> _cardCodeList = new List<uint>();

	private bool	_isActive;

	/// <summary>
	/// Total number of card copies held, shown in the Bn_cardNum label.
	/// </summary>
	private int _total_tacticalCard_count;


	private GameObject _pageGo;
    private GameObject _scrollViewGo;
    private GameObject _cardSampleGo;
    private HtHorScrollList _cardScroll;
    private PopupCardSellPage _popupCardSell;
	private float _interval;
	private float _width;

	public StockCardPage()
	{
	}

	public void Init(GameObject pageGo)
	{
		_pageGo = pageGo;
		_pageGo.SetActive(false);
		_scrollViewGo = _pageGo.transform.Find("CardList/scroll_view").gameObject;
		_scrollViewGo.SetActive(true);
		var scrollViewItemParent = _scrollViewGo.transform.Find("scroll_view_item_parent").gameObject;
		_cardSampleGo = scrollViewItemParent.transform.Find("CardSample").gameObject;
		// The sample stays hidden and serves only as the template that InsertItem copies.
		_cardSampleGo.SetActive(false);
		_popupCardSell = new PopupCardSellPage();
		_popupCardSell.Init(_pageGo.transform.Find("Popup_SellCard").gameObject);
		
		
		// Item spacing comes from the sample's collider width; Active adds 30 to it when building
		// the list.
		_interval = _cardSampleGo.GetComponent<BoxCollider>().size.x;
		_width = _cardSampleGo.transform.Find("Card/Sprite_Card").GetComponent<UISprite>().width;
    }

	public void Uninit()
	{
		_cardCodeList.Clear();
		_popupCardSell.Uninit();
		_popupCardSell = null;

        if (_cardScroll != null)
        {
            _cardScroll.Uninit();
        }
        _cardScroll = null;
		
		_scrollViewGo = null;
		_cardSampleGo = null;
		_pageGo = null;
	}

	public bool IsActive()
	{
		return _isActive;
	}

	public void Active()
	{
		_isActive = true;
		_pageGo.SetActive(_isActive);
        _cardScroll = new HtHorScrollList();
        // A new list is created on every activation, and UpdateList must follow because it clears
        // and fills this list.
        _cardScroll.Init(_scrollViewGo, null, null, null, _interval + 30f, _width, -1f, 0.2f, GameData._itemData._cardCntTable.Count);
		UpdateList();
	}

	public void Deactive()
	{
		_isActive = false;
		_total_tacticalCard_count = 0;

        if (_cardScroll != null)
        {
            _cardScroll.Uninit();
            _cardScroll = null;
        }
		_popupCardSell.Deactive();
		_pageGo.SetActive(_isActive);
	}

	public void Update()
	{
		if (!IsActive())
			return;

		_popupCardSell.Update();
	}
	
	public bool OnGameEvent(GameEvent gameEvent, object eventData)
	{
		if (!IsActive())
			return false;

		bool consumed = false;
		
		switch (gameEvent)
		{
		case GameEvent.CardSellOutput:
			UpdateList();
			_popupCardSell.Deactive();
			break;
		}
		
		// The popup sees every event while the page is active. Its answer is the value returned,
		// whether or not the switch above handled the event.
		consumed = _popupCardSell.OnGameEvent(gameEvent, eventData);
		
		return consumed;
	}

	public void OnClick(GameObject uiObj)
	{
		if (!IsActive())
			return;
	
		switch (uiObj.name)
		{
		case "Bn_sale":
			SellCard(uiObj);
			break;
		}

		// The popup sees every click too, including the Bn_sale click that may have just opened
		// it.
		_popupCardSell.OnClick(uiObj);
	}
	
	private void UpdateList()
	{
		_total_tacticalCard_count = 0;
        _cardCodeList.Clear();
        _cardScroll.ClearItem();
		
		// Walks card codes 1 to Count. For example, counts {1:2, 2:0, 3:5} give the list [1, 3]
		// and a total of 7.
		for (uint i = 1; i <= GameData._itemData._cardCntTable.Count; i++)
		{
			int cnt = (int)GameData._itemData._cardCntTable[i];

			if (cnt <= 0)
				continue;

			_cardCodeList.Add(i);


			_total_tacticalCard_count += cnt;
		}

		UILabel text_card_num = _pageGo.transform.Find("Bn_cardNum/LB_boxSlotNum").GetComponent<UILabel>();
		text_card_num.text = string.Format(TableData.GetStr("db_text_ui", "text_count_cards"), _total_tacticalCard_count);

		// With no cards, Text_001 is shown in place of the CardList.
		bool isCardCodeList_0 = _cardCodeList.Count == 0;
		_pageGo.transform.Find("Text_001").gameObject.SetActive(isCardCodeList_0);
		_pageGo.transform.Find("CardList").gameObject.SetActive(!isCardCodeList_0);

		if (!isCardCodeList_0)
		{
			for (int i = 0; i < _cardCodeList.Count; i++)
			{
				InsertCard(_cardCodeList[i]);
			}
		}
	}
	
	private void InsertCard(uint cardCode)
	{
		// The item id is the card code as a string; SellCard converts it back with
		// Convert.ToUInt32.
		HtHorScrollListItem scrollItemGO = _cardScroll.InsertItem(cardCode.ToString(), _cardSampleGo, "Card/Sprite_Card", null, false);
        string spriteName = CardUtil.GetCardSpriteName(cardCode);
        UISprite spriteCard = scrollItemGO._go.transform.Find("Card/Sprite_Card").GetComponent<UISprite>();
		UILabel labelName = scrollItemGO._go.transform.Find("Card/Label_Name").GetComponent<UILabel>();
		UILabel labelText = scrollItemGO._go.transform.Find("Card/Label_Text").GetComponent<UILabel>();
		spriteCard.spriteName = spriteName;
		labelName.text = CardUtil.GetCardName(cardCode);
		labelText.text = CardUtil.GetCardDesc(cardCode);
		
		int cnt = (int)GameData._itemData._cardCntTable[cardCode];
		var labelCount = scrollItemGO._go.transform.Find("Label_Count").GetComponent<UILabel>();	
		// Each card's own count uses the same format text as the total.
		labelCount.text = string.Format(TableData.GetStr("db_text_ui", "text_count_cards"), cnt);
	}

	private void SellCard(GameObject uiObj)
	{
        for (int i = 0; i < _cardScroll._uiHeroList.Count; i++)
        {
            var item = _cardScroll._uiHeroList[i];
            // Finds the item whose Bn_sale child is the clicked object and opens the popup for
            // that item's card code.
            if (item._go.transform.Find("Bn_sale").gameObject == uiObj)
            {
                uint selCardCode = System.Convert.ToUInt32(item._id);
                _popupCardSell.Active(selCardCode);
                break;
            }
        }
	}
}
