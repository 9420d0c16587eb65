/*
 * Shows a horizontal scrolling picker of the cards the player still has spare copies of, and
 * reports the chosen card code to a callback. Init binds to a shared popup object and reads item
 * spacing from the shared card template. Active rebuilds per-code counts from the item data,
 * subtracts cards already selected, and creates and fills a fresh scroll list; Deactive destroys
 * the list and hides the popup. Selection changes arrive in SelectCallBack, which forwards each
 * new selection once.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PopupCardScroll
{
	public delegate void OnClickHandler(int cardCode);
	
	private OnClickHandler _onClickHandler;
	
	private bool _isActive;
	
	private GameObject _pageGo;
	private GameObject _scrollGo;

	private UIScrollView _scrollView;
	private HtHorScrollList _cardScroll;
	private HtHorScrollListItem _select;

	private float _interval ;
	private float _spriteWidth;

	/// <summary>
	/// Card codes in insertion order, so an index here matches the item's position in the scroll
	/// list.
	/// </summary>
	List<int> _cardCodeList = new List<int>();
	/// <summary>
	/// Spare copies per card code, keyed from 1 and rebuilt by each Active.
	/// </summary>
	Dictionary<uint,int> _cardDataList = new Dictionary<uint, int>();
	
	public void Init( OnClickHandler onClickHandler)
	{
		_pageGo = CommonUi._popupHorScroll;
		_pageGo.SetActive(false);
		
		_onClickHandler = onClickHandler;
		
		_scrollGo = _pageGo.transform.Find("Scroll/ScrollView").gameObject;
		_scrollView = _scrollGo.GetComponent<UIScrollView>();

		// Item spacing comes from the card template's collider width.
		_interval = CommonUi._card.GetComponent<BoxCollider>().size.x;
		_spriteWidth =  CommonUi._card.transform.Find("Sprite_Card").GetComponent<UISprite>().width;

	}

	public void Uninit()
	{
		_cardDataList.Clear();
		_cardDataList = null;

		_cardCodeList.Clear();
		_cardCodeList = null;

		if( _cardScroll != null ) 
		{
			_cardScroll.Uninit();
			_cardScroll = null;
		}

		_scrollView = null;
		_scrollGo = null;

		_pageGo = null;
	}

	public bool IsActive()
	{
		return _isActive;
	}

	public void Active(List<int> selectedCardList = null)
	{
		_pageGo.SetActive (true);
		_isActive = true;
		
		// Reads codes 1 through Count, so the count table must be keyed by consecutive codes
		// starting at 1.
		for(int i = 1 ; i <= GameData._itemData._cardCntTable.Count;i++)
		{
			uint idx = (uint)i;
			_cardDataList[idx] = (int)GameData._itemData._cardCntTable[idx];
		}

		if(selectedCardList != null)
		{
			if(selectedCardList.Count > 0)
			{
				for(int i =0 ; i < selectedCardList.Count;i++)
				{
					// Each occurrence removes one copy, so a card listed twice with two copies
					// drops to 0 and is hidden; a code outside 1..Count is not a key here, and the
					// lookup throws.
					_cardDataList[(uint)selectedCardList[i]]--;
				}
			}
		}


		// A new list is made on each activation, and Deactive uninitialises it.
		_cardScroll = new HtHorScrollList();
		_cardScroll.Init( _scrollGo, null, null, SelectCallBack,
		                 
		                 _interval * 2, _spriteWidth*1.8f, -1, 0.2f,GameData._itemData._cardCntTable.Count );

		
		UpdateList();
	}
	
	public void Deactive()
	{
		_isActive = false;
		
		if( _cardScroll != null ) 
		{
			_cardScroll.Uninit();
			_cardScroll = null;
		}
		
		_pageGo.SetActive(false);
	}
	
	public void Clear()
	{
	}
	
	public void OnClick( GameObject uiObj )
	{
		if(IsActive() == false)
			return;

		if (uiObj.name == "Sprite")
		{
			Deactive();
		}
	}


	private void UpdateList()
	{
		_cardScroll.ClearItem();
		_cardScroll.ClearSelection();
		_cardCodeList = new List<int>();

		// Only codes with at least one spare copy get an item.
		for(int i = 1; i<= _cardDataList.Count ; i++)
		{
			if(_cardDataList[(uint)i] > 0)
			{
				InsertPicture(i);
			}
		}

		// The shop shortcut, with id "0", goes after all the cards, so card positions still match
		// _cardCodeList.
		if (TutorialGlobalData._activeShopPage)
		{
			InsertGoToShop();
		}

		_cardScroll.TweenCancle();
	}
	
	private void InsertPicture( int cardCode )
	{
		HtHorScrollListItem go = _cardScroll.InsertItem(cardCode.ToString(), CommonUi._card, "Sprite_Card" );
		go._go.SetActive(true);

		string cardSpriteName = CardUtil.GetCardSpriteName((uint)cardCode);
		UISprite sCard = go._go.transform.Find("Sprite_Card").GetComponent<UISprite>();
		UILabel lName = go._go.transform.Find("Label_Name").GetComponent<UILabel>();
		UILabel lDesc = go._go.transform.Find("Label_Text").GetComponent<UILabel>();

		sCard.spriteName = cardSpriteName;
		lName.text = CardUtil.GetCardName((uint) cardCode);
		lDesc.text = CardUtil.GetCardDesc((uint) cardCode);

		go._go.transform.Find("Sprite_Slot").gameObject.SetActive(false);
		go._go.transform.Find("Sprite_Select").gameObject.SetActive(false);

		_cardCodeList.Add(cardCode);
	}

	private void InsertGoToShop()
	{
		HtHorScrollListItem go = _cardScroll.InsertItem("0",CommonUi._goToShopGamble, "Sprite_Bg" );
		go._go.SetActive(true);
	}
	
	/// <summary>
	/// Removes the selected item's picture data, then deletes the scroll item at the card's
	/// position in _cardCodeList.
	/// </summary>
	private void RemoveHero( int cardCode )
	{
		GameData._pictureData.Remove(_select._id);

		int idx = _cardCodeList.IndexOf(cardCode);
		_cardCodeList.Remove(cardCode);
		_cardScroll.DeleteItem(idx);

		_select = null;
	}
	
	private void SelectCallBack(int index)
	{
		// Skips callbacks with no selection and repeats for the item already selected, so the
		// handler fires once for each new selection.
		if (_cardScroll.GetSelectionIdx() == -1)
			return;
		
		if (_select != null && _select == _cardScroll.GetSelectionObj())
			return;
		
		_select = _cardScroll.GetSelectionObj();
		
		if (_onClickHandler != null)
		{
			// The item id is the card-code string given to InsertItem; the shop item reports 0.
			_onClickHandler(Convert.ToInt32(_select._id));
		}

	}


}
