/*
 * Builds and manages reusable NGUI item-slot widgets from the CommonUi._item prefab, kept in a
 * static pool of CommonItemListData entries whose _use flag marks which ones are handed out. Each
 * pooled item is first built inactive under a shared "ItemBuffer" parent by PreInit, then attached
 * to a slot GameObject named "ItemSlot_..." by LinkInit, and sent back to the buffer by
 * MoveEmptyObject or destroyed by LinkUninit. The static Created* helpers walk a slot parent's
 * children, return any old "Item_" widgets to the pool and link new ones, either in one call or
 * across frames through a coroutine. SetItem fills the visuals from an item record or a bare code,
 * and the OnClick handler registered with the game manager toggles selection and calls the stored
 * delegates. PreInit or FullInit must run before LinkInit or any visual method, because those
 * methods use the sprite, label and effect references these two fill in.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using static ItemData;

//========================================//
/// <summary>
/// NGUI Items Sample
/// </summary>
//========================================//

public class CommonItem{
	//==================================================//
	//! Variable
	//==================================================//
	//!
	public OnClickEventHandler	_onClickEventHandler;
	/// <summary>
	/// Takes no arguments; SelectedItem calls it after the select handler when an item becomes
	/// selected with events on.
	/// </summary>
	public delegate void OnClickEventHandler ();	
	public OnClickEventHandler_StrReference		_onClickEventHandler_StrReference;
	public delegate void OnClickEventHandler_StrReference ( string selPartStr = null);	
	public OnSelectEventHandler	_onSelectEventHandler;
	/// <summary>
	/// Receives the item itself. OnClick calls it when an already selected item is clicked again,
	/// and SelectedItem calls it on selection.
	/// </summary>
	public delegate void OnSelectEventHandler ( CommonItem selectItem );
	/// <summary>
	/// Receives the ArrayList passed to CreatedBufferItem or CreatedDirectItem, once every slot has
	/// been filled.
	/// </summary>
	public delegate void OnCreateItemFuntor ( ArrayList arrayList );
	//!

	//! Item creation setting
	public class CommonItemListData
	{
		/// <summary>
		/// True while the item is handed out. GetEmptyCommonItemData sets it, and MoveEmptyObject
		/// and ClearCommonItemIndex clear it.
		/// </summary>
		public bool	_use;
		public CommonItem _commonItem;
	}
	/// <summary>
	/// Running counter used both as _createIndex and in the "Item_{n}" name PreInit gives. Only
	/// CreateCommonItemBuffer resets it to 0, so items added later by GetEmptyCommonItemData keep
	/// counting up.
	/// </summary>
	private	static	int			_commonItemInstanceId = 0;
	/// <summary>
	/// Shared hidden parent for pooled widgets that are not in a slot. GetEmptyCommonItemData and
	/// PreInit create it when it is null.
	/// </summary>
	public	static	GameObject	_commonItemBufferParent = null;
	/// <summary>
	/// The pool itself. Entries are never removed one at a time; only DestroyCommonItemBuffer
	/// clears the list.
	/// </summary>
	public static List<CommonItemListData> _commonItemBufferList = new List<CommonItemListData>();

	//! max create
	const int kMaxCreateCount = 50;

	//! method
	/// <summary>
	/// itemBuffer create
	/// </summary>
	public static void CreateCommonItemBuffer( int count )
	{
		// The counter is reset before the pool is rebuilt. With count 3 the items get _createIndex
		// 0, 1 and 2 and are named Item_0 to Item_2, because PreInit reads the counter before it
		// is incremented.
		_commonItemInstanceId = 0;
		//! Destory
		DestoryCommonItemBuffer();

		// Unity destroys objects at the end of the frame, so the old buffer parent removed by
		// DestoryCommonItemBuffer can exist briefly alongside this new one.
		_commonItemBufferParent = new GameObject( "ItemBuffer" );
		for( int i=0; i<count; ++i)
		{
			CommonItemListData data = new CommonItemListData();
			data._commonItem = new CommonItem();
			// PreInit builds the widget inactive under the new parent and registers its click
			// handler.
			data._commonItem.PreInit();
			data._commonItem._createIndex = _commonItemInstanceId; 
			_commonItemBufferList.Add(data);
			_commonItemInstanceId++;
		}
	}
	/// <summary>
	/// itemBuffer Destory
	/// </summary>
	public static void DestoryCommonItemBuffer ()
	{	
		//! destory
		for( int i=0; i<_commonItemBufferList.Count; ++i)
		{
			// LinkUninit unregisters the click handler and destroys the widget GameObject,
			// wherever it is currently parented.
			if(_commonItemBufferList[i]._commonItem != null){
				_commonItemBufferList[i]._commonItem.LinkUninit();
				_commonItemBufferList[i]._commonItem = null;
			}
		}
		
		//! data clear
		_commonItemBufferList.Clear();

		//! destory Parent
		if( _commonItemBufferParent != null )
		{
			// Destroying the parent also destroys any pooled widgets still parented under it.
			MonoBehaviour.Destroy( _commonItemBufferParent );
		}
	}
	/// <summary>
	/// get emptyitem Data
	/// </summary>
	public static CommonItem GetEmptyCommonItemData ()
	{
		//! if buffer parent == null is create
		if( _commonItemBufferParent == null ){
			// Pooled widgets sit under this parent while free, so it is recreated here if it was
			// never made or was destroyed.
			_commonItemBufferParent = new GameObject( "ItemBuffer" );
		}
		
		//! empty item search
		for( int i=0; i<_commonItemBufferList.Count; ++i)
		{
			// The first entry not in use is reused. The pool grows below only when every entry is
			// taken.
			if( _commonItemBufferList[i]._use == false )
			{
				// A pooled entry whose widget was destroyed, for example together with a slot,
				// gets a fresh widget from PreInit before it is reused.
				if(_commonItemBufferList[i]._commonItem._itemGo == null) _commonItemBufferList[i]._commonItem.PreInit();					
				_commonItemBufferList[i]._use = true;
				return _commonItemBufferList[i]._commonItem;
			}
		}
		
		//! if not item create
		CommonItemListData _empty = new CommonItemListData();
		// Pool growth: if 3 entries exist and all are in use, a fourth is created with
		// _createIndex 3 and is marked in use at once.
		_empty._commonItem = new CommonItem();
		_empty._commonItem.PreInit();
		_empty._commonItem._createIndex = _commonItemInstanceId;
		_empty._use = true;
		_commonItemBufferList.Add(_empty);
		_commonItemInstanceId++;
		
		// The caller now owns this item until MoveEmptyObject hands its GameObject back.
		return _empty._commonItem;
	}
	/// <summary>
	/// move to emptyObject GameObject
	/// </summary>
	public static void MoveEmptyObject( GameObject obj )
	{
		// Null is ignored. An object that no pool entry owns, such as a single-created widget, is
		// also left as it is, because the loop finds no match.
		if( obj == null ) return;
		for( int i=0; i<_commonItemBufferList.Count; ++i)
		{
			// Entries are matched by GameObject reference, and the loop stops at the first match.
			if( _commonItemBufferList[i]._commonItem._itemGo == obj )
			{
				// The widget goes back under the buffer parent and is hidden. Its handlers,
				// selection state and item data are left unchanged here; ClearData or the callers
				// reset them.
				if( _commonItemBufferParent != null ) _commonItemBufferList[i]._commonItem._itemGo.transform.parent = _commonItemBufferParent.transform;
				_commonItemBufferList[i]._commonItem._itemGo.SetActive( false );												
				_commonItemBufferList[i]._use = false;
				break;
			}
		}
	}
	/// <summary>
	/// itemBufferList ClearData
	/// </summary>
	public static void ClearCommonItemIndex ()
	{
		// Marks every entry free and resets its state, but leaves each widget in whatever slot it
		// is in and active. A later GetEmptyCommonItemData can therefore move a widget out of a
		// slot that still shows it.
		for( int i=0; i<_commonItemBufferList.Count; ++i)
		{
			_commonItemBufferList[i]._use = false;	
			_commonItemBufferList[i]._commonItem.ClearData();
		}
	}
	/// <summary>
	/// Clear Data
	/// </summary>
	public void ClearData ()
	{
		// Restores the handlers and flags to the same values the field initializers give. Visuals
		// and _itemData are not touched, so IsEmpty can still be false after this.
		_onClickEventHandler = null;
		_onClickEventHandler_StrReference	= null;
		_onSelectEventHandler = null;
		_itemCode = 0;
		_level = 0;
		_isActive = false;
		_isSelected = false;
		_canSelecte = true;
		_senseSelection = true;
		_isNewPopup = false;
	}

	//! create
	public int		_createIndex = -1;	
	public bool		_singleCreate = false;				//! 단독으로 생성된 것인지 확인
	
	/// <summary>
	/// Root of the widget. After LinkInit its parent is the slot GameObject, which Active,
	/// Deactive, SetPos and GetItemSlotObject act on.
	/// </summary>
	GameObject	_itemGo;
	/// <summary>
	/// Shown when item data is set; _childEmptyGo is shown in its place when the slot is empty (see
	/// the end of both SetItem overloads).
	/// </summary>
	GameObject	_childItemGo;
	GameObject	_childEmptyGo;
	
	//! Effect
	GameObject		_activeFxGo;
	GameObject		_eventFxGo;
	/// <summary>
	/// Animator on the event effect object, used by EventFx.
	/// </summary>
	AnimatorPlayer	_eventAni;
	
	/// <summary>
	/// Builds the widget under the buffer parent, caches every sprite, label and effect it uses,
	/// resets the visuals to the empty look and leaves it inactive. Every call registers OnClick
	/// again, so each widget is paired with an unregister in FullInit or LinkUninit.
	/// </summary>
	public void PreInit () 
	{
		//! parent
		if( _commonItemBufferParent == null )
		{
			_commonItemBufferParent = new GameObject( "ItemBuffer" );
		}

		_itemGo = Util.AddUiObj( _commonItemBufferParent, CommonUi._item, true );
		// Uses the counter's current value; CreateCommonItemBuffer and GetEmptyCommonItemData
		// assign the same value to _createIndex right afterwards.
		_itemGo.name = string.Format( "Item_{0}", _commonItemInstanceId );
		_itemGo.tag = _commonItemBufferParent.tag;
		// Whatever parent AddUiObj used, the widget is placed explicitly under the buffer parent
		// at its position.
		_itemGo.transform.parent = _commonItemBufferParent.transform;
		_itemGo.transform.position = _commonItemBufferParent.transform.position;
		
		UiUtil.SetUiLayer( _itemGo.transform, _itemGo.transform.parent.gameObject.layer );
		// These child paths must match the prefab hierarchy. A missing or renamed child makes
		// FindChild return null, and the .gameObject or GetComponent call that follows then fails.
		_childItemGo	= _itemGo.transform.FindChild( "Item" ).gameObject;
		_childEmptyGo	= _itemGo.transform.FindChild( "Empty" ).gameObject;

		//! Set Component
		sprt_Item			= _itemGo.transform.FindChild( "Item/Sprite_Item" ).GetComponent<UISprite>();
		sprt_Grade			= _itemGo.transform.FindChild( "Item/Sprite_Grade" ).GetComponent<UISprite>();     // 등급 그라데이션
		sprt_Frame      	= _itemGo.transform.FindChild( "Item/Sprite_Slot" ).GetComponent<UISprite>();		//! Frame
		sprt_Unknown		= _itemGo.transform.FindChild( "Item/Sprite_Hidden" ).GetComponent<UISprite>();
		sprt_LackLevel		= _itemGo.transform.FindChild( "Item/Sprite_LackLevel" ).GetComponent<UISprite>();   // 요구레벨 모자를때
		sprt_lvBg 			= _itemGo.transform.FindChild( "Item/Sprite_Level_Bg" ).GetComponent<UISprite>();	
		sprt_eqBg			= _itemGo.transform.FindChild( "Item/Sprite_Equip_Bg" ).GetComponent<UISprite>();
		sprt_upBg			= _itemGo.transform.FindChild( "Item/Sprite_Upgrade_Bg" ).GetComponent<UISprite>();
		sprt_Select     	= _itemGo.transform.FindChild( "Item/Sprite_Select" ).GetComponent<UISprite>();		//! Select
		sprt_Better			= _itemGo.transform.FindChild( "Item/Sprite_batter" ).GetComponent<UISprite>();
		sprt_level 			= _itemGo.transform.FindChild( "Item/Sprite_Level" ).GetComponent<UISprite>();
		sprt_lock			= _itemGo.transform.FindChild( "Item/Sprite_Lock" ).GetComponent<UISprite>();			//! Lock
		sprt_Up				= _itemGo.transform.FindChild( "Item/Sprite_Up" ).GetComponent<UISprite>();				//! Up point
		sprt_Down			= _itemGo.transform.FindChild( "Item/Sprite_Down" ).GetComponent<UISprite>();			//! Down point
		sprt_Empty			= _itemGo.transform.FindChild( "Empty/Sprite_Empty" ).GetComponent<UISprite>();
		sprt_frameLight		= _itemGo.transform.FindChild( "Item/Sprite_SlotLight_001" ).GetComponent<UISprite>();
			
		txur_Item 		= _itemGo.transform.FindChild( "Item/Texture_Item" ).GetComponent<UITexture>();
		lbl_Equip		= _itemGo.transform.FindChild( "Item/Label_Equiped" ).GetComponent<UILabel>();
		lbl_Level		= _itemGo.transform.FindChild( "Item/Label_Level" ).GetComponent<UILabel>();
		lbl_ReqLevel 	= _itemGo.transform.FindChild( "Item/Label_ReqLevel" ).GetComponent<UILabel>();			//! Item Level
		
		//! Init
		sprt_lock.gameObject.SetActive( false );
		
		//! Visual setting
		ItemUtil.UnloadItemIcon( txur_Item ); 
		// Same empty-state reset as the null branch of SetItem, so a fresh widget looks empty
		// before any data is set.
		sprt_Grade.spriteName	= "0";
		sprt_eqBg.gameObject.SetActive( false );
		sprt_upBg.gameObject.SetActive( false );
		sprt_lvBg.gameObject.SetActive( false );
		lbl_Level.gameObject.SetActive(false);
		lbl_Equip.gameObject.SetActive(false);
		lbl_ReqLevel.gameObject.SetActive(false);
		
		//! Effect
		_activeFxGo		= _itemGo.transform.FindChild( "Item/Fx_Item_Active" ).gameObject;
		_activeFxGo.SetActive( false );
		// Puts the active effect one layer above the item's own layer.
		NGUITools.SetLayer( _activeFxGo, _itemGo.layer + 1 );
		_eventFxGo		= _itemGo.transform.FindChild( "Item/Item_change/Item_Select" ).gameObject;
		_eventFxGo.SetActive( false );
		_eventAni		= _eventFxGo.GetComponent<AnimatorPlayer>();
		
		// Hidden until LinkInit places it in a slot.
		_itemGo.SetActive( false );
		
		// Registers OnClick with the game manager for this instance. LinkUninit and FullInit
		// remove the registration.
		Pj1._gameMgr.RegisterUiBtnOnClickHandler(this, OnClick);  
	}
	
	/// <summary>
	/// Attaches an already built widget to a slot, resets it to the empty look, matches its depth
	/// and scale to the slot sprite and activates both the widget and the slot.
	/// </summary>
	public void LinkInit ( GameObject posSlot )
	{
		_itemGo.SetActive( true );
		_itemGo.tag = posSlot.tag;
		// The slot name must start with "ItemSlot_". Its suffix names the widget, so "ItemSlot_3"
		// gives "Item_3", and the Created* helpers later find the widget by its "Item_" prefix. A
		// slot name shorter than the prefix makes Substring throw.
		_itemGo.name = string.Format( "Item_{0}", posSlot.name.Substring("ItemSlot_".Length) );
		_itemGo.transform.parent = posSlot.transform;
		_itemGo.transform.position = posSlot.transform.position;
		
		UiUtil.SetUiLayer( _itemGo.transform, _itemGo.transform.parent.gameObject.layer );
		_childItemGo	= _itemGo.transform.FindChild( "Item" ).gameObject;
		_childEmptyGo	= _itemGo.transform.FindChild( "Empty" ).gameObject;

		posSlot.SetActive( true );
		// The slot sprite is hidden because the widget's own frame replaces it. Its depth and
		// width also drive DepthReadjustments, which does nothing if the slot has no UISprite.
		sprt_Slot = posSlot.GetComponent<UISprite>();
		if( sprt_Slot != null){
			sprt_Slot.enabled = false;
		}
		// Needs the references from PreInit; calling LinkInit on an item that has no widget fails
		// here.
		sprt_lock.gameObject.SetActive( false );
		
		// SetItem(null) shows the "Empty" child and hides the labels and level backgrounds.
		SetItem( null );
		DepthReadjustments( _itemGo, posSlot );

		//! Effect
		_activeFxGo.SetActive( false );
		_eventFxGo.SetActive( false );

		// Hides both the up and down arrows.
		SetItemPower(false);
		
		_itemGo.SetActive( true );
		Active();
	}
	/// <summary>
	/// Builds a new widget directly inside the slot without using the pool. Any previous widget is
	/// unregistered and destroyed first, and the new one is registered again at the end.
	/// </summary>
	public void FullInit ( GameObject posSlot )
	{
		if( _itemGo != null )
		{
			Pj1._gameMgr.UnregisterUiBtnOnClickHandler(this);
			MonoBehaviour.Destroy( _itemGo );
		}
		
		//! Create Item
		_itemGo = Util.AddUiObj( posSlot.transform.parent.gameObject, CommonUi._item, true );
		// Named from the instance counter, not from the slot suffix as LinkInit does.
		_itemGo.name = string.Format( "Item_{0}", _commonItemInstanceId );		
		_itemGo.tag = posSlot.tag;
		_itemGo.transform.parent = posSlot.transform;
		_itemGo.transform.position = posSlot.transform.position;
		
		UiUtil.SetUiLayer( _itemGo.transform, _itemGo.transform.parent.gameObject.layer );
		_childItemGo	= _itemGo.transform.FindChild( "Item" ).gameObject;
		_childEmptyGo	= _itemGo.transform.FindChild( "Empty" ).gameObject;
		
		sprt_Slot = posSlot.GetComponent<UISprite>();
		// Unlike LinkInit, there is no null check, so the slot must carry a UISprite.
		sprt_Slot.enabled = false;
		
		sprt_Item			= _itemGo.transform.FindChild( "Item/Sprite_Item" ).GetComponent<UISprite>();
		sprt_Grade			= _itemGo.transform.FindChild( "Item/Sprite_Grade" ).GetComponent<UISprite>();     // 등급 그라데이션
		sprt_Frame      	= _itemGo.transform.FindChild( "Item/Sprite_Slot" ).GetComponent<UISprite>();		//! Frame
		sprt_Unknown		= _itemGo.transform.FindChild( "Item/Sprite_Hidden" ).GetComponent<UISprite>();
		sprt_LackLevel		= _itemGo.transform.FindChild( "Item/Sprite_LackLevel" ).GetComponent<UISprite>();   // 요구레벨 모자를때
		sprt_lvBg 			= _itemGo.transform.FindChild( "Item/Sprite_Level_Bg" ).GetComponent<UISprite>();	
		sprt_eqBg			= _itemGo.transform.FindChild( "Item/Sprite_Equip_Bg" ).GetComponent<UISprite>();
		sprt_upBg			= _itemGo.transform.FindChild( "Item/Sprite_Upgrade_Bg" ).GetComponent<UISprite>();
		sprt_Select     	= _itemGo.transform.FindChild( "Item/Sprite_Select" ).GetComponent<UISprite>();		//! Select
		sprt_Better			= _itemGo.transform.FindChild( "Item/Sprite_batter" ).GetComponent<UISprite>();
		sprt_level 			= _itemGo.transform.FindChild( "Item/Sprite_Level" ).GetComponent<UISprite>();
		sprt_lock			= _itemGo.transform.FindChild( "Item/Sprite_Lock" ).GetComponent<UISprite>();			//! Lock
		sprt_Up				= _itemGo.transform.FindChild( "Item/Sprite_Up" ).GetComponent<UISprite>();				//! Up point
		sprt_Down			= _itemGo.transform.FindChild( "Item/Sprite_Down" ).GetComponent<UISprite>();			//! Down point
		
		sprt_Empty			= _itemGo.transform.FindChild( "Empty/Sprite_Empty" ).GetComponent<UISprite>();
		sprt_frameLight		= _itemGo.transform.FindChild( "Item/Sprite_SlotLight_001" ).GetComponent<UISprite>();
		txur_Item 			= _itemGo.transform.FindChild( "Item/Texture_Item" ).GetComponent<UITexture>();
		lbl_Equip			= _itemGo.transform.FindChild( "Item/Label_Equiped" ).GetComponent<UILabel>(); 
		lbl_Level			= _itemGo.transform.FindChild( "Item/Label_Level" ).GetComponent<UILabel>();
		lbl_ReqLevel 		= _itemGo.transform.FindChild( "Item/Label_ReqLevel" ).GetComponent<UILabel>();			//! Item Level 	
		
		//! Init
		sprt_lock.gameObject.SetActive( false );
		SetItem( null );
		
		//! Depth Readjustments
		DepthReadjustments( _itemGo, posSlot );
		
		//! Effect
		_activeFxGo		= _itemGo.transform.FindChild( "Item/Fx_Item_Active" ).gameObject;
		_activeFxGo.SetActive( false );
		NGUITools.SetLayer( _activeFxGo, _itemGo.layer + 1 );
		_eventFxGo		= _itemGo.transform.FindChild( "Item/Item_change/Item_Select" ).gameObject;
		_eventFxGo.SetActive( false );
		_eventAni		= _eventFxGo.GetComponent<AnimatorPlayer>();
		
		_itemGo.SetActive( true );
		Active();
		
		//! Handler
		Pj1._gameMgr.RegisterUiBtnOnClickHandler(this, OnClick);	
	}
	
	/// <summary>
	/// Items built by CreatedItem, CreatedDirectItem or the slot-parent CreatedItem are destroyed;
	/// pooled items go back to the buffer and stay reusable.
	/// </summary>
	public void Uninit (  )
	{
		if( _singleCreate )
		{
			LinkUninit();
			// Cleared so that a later reuse of this instance is treated as pooled unless it is
			// flagged again.
			_singleCreate = false;
		}
		else
		{
			MoveEmptyObject( _itemGo );
		}
	}
	/// <summary>
	/// Unregisters the click handler, drops every cached reference and destroys the widget.
	/// Afterwards any visual method fails until PreInit or FullInit runs again;
	/// GetEmptyCommonItemData runs PreInit again for entries whose widget is gone.
	/// </summary>
	public void LinkUninit (  )
	{
		 //! Handler Release
		Pj1._gameMgr.UnregisterUiBtnOnClickHandler(this);

		//! Set Null			
		sprt_Slot			= null;			
		sprt_Item			= null;
		sprt_Grade			= null;			
		sprt_Frame			= null;			
		sprt_Unknown		= null;			
		sprt_LackLevel		= null;			
		sprt_lvBg			= null;			
		sprt_eqBg			= null;			
		sprt_upBg			= null;			
		sprt_Select			= null;			
		sprt_Better			= null;			
		sprt_level			= null;			
		sprt_lock			= null;			
		sprt_Up				= null;			
		sprt_Down			= null;			
		sprt_Empty			= null;			
		sprt_frameLight		= null;			
		txur_Item 			= null;			
		lbl_Equip			= null;			
		lbl_Level			= null;			
		lbl_ReqLevel 		= null;			
		
		_onSelectEventHandler = null;
		_onClickEventHandler = null;
		_onClickEventHandler_StrReference = null;
		
		_childItemGo = null;
		_childEmptyGo = null;
		
		// Object.Destroy happens at the end of the frame; the reference is cleared now so that no
		// later code uses the doomed object.
		if( _itemGo != null ) MonoBehaviour.Destroy( _itemGo );			
		_itemGo = null;			
		
		_itemData = null;
	}

	/// <summary>
	/// Item creation and optional 
	/// </summary>
	public static void  CreatedItem( GameObject slotGo, out CommonItem item, OnSelectEventHandler onSelectEventHandler )
	{
		// Standalone item that is never added to the pool. _singleCreate makes Uninit destroy it
		// instead of returning it.
		CommonItem	commonItem = new CommonItem();
		commonItem.PreInit();
		commonItem.LinkInit( slotGo );
		commonItem._onSelectEventHandler = onSelectEventHandler;
		
		item = commonItem;
		commonItem._singleCreate = true;
	}
	/// <summary>
	/// Reuses a pooled item for one slot. Any "Item_" widgets already in the slot are first handed
	/// back to the pool.
	/// </summary>
	public static void  CreatedLinkItem( GameObject slotGo, out CommonItem item, OnSelectEventHandler onSelectEventHandler = null )
	{
		CommonItem	commonItem = null;
		for( int i=0; i<slotGo.transform.childCount; ++i)
		{
			if( slotGo.transform.GetChild(i).name.StartsWith("Item_") == true )
			{
				// Only widgets that a pool entry owns are moved; any others stay in the slot.
				MoveEmptyObject( slotGo.transform.GetChild(i).gameObject );		
			}				
		}				
		if( commonItem == null ) commonItem = GetEmptyCommonItemData();
		// Pooled items keep their earlier state, so the click handler, selection and collider are
		// reset before the item is linked.
		commonItem._onClickEventHandler = null;
		commonItem.DeselectedItem();
		commonItem.CanSelect();
		
		commonItem.LinkInit( slotGo );
		commonItem._onSelectEventHandler = onSelectEventHandler;	
		item = commonItem;
	}
	public class SendItemData
	{
		public GameObject slotParent;
		public List<CommonItem> itemList;
		public OnClickEventHandler onClickEventHandler;
		public OnSelectEventHandler onSelectEventHandler;
		public OnCreateItemFuntor onCreateItemFuntor;
		public ArrayList arrayList;
	}	
	/// <summary>
	/// The list is cleared now but filled later over several frames, so callers should use
	/// onCreateItemFuntor to learn when the items are ready. SendMessage calls "StartCreateItem" on
	/// every component of the game manager's GameObject, passing the packed arguments.
	/// </summary>
	public static void  CreatedBufferItem( GameObject slotParent, List<CommonItem> itemList, OnClickEventHandler onClickEventHandler, OnSelectEventHandler onSelectEventHandler, OnCreateItemFuntor onCreateItemFuntor, ArrayList arrayList = null )
	{	//! 메모리 사용 줄이기위해 이렇게 만들었음
		itemList.Clear();
		
		//! make struc
		SendItemData sendData = new SendItemData();
		sendData.slotParent = slotParent;
		sendData.itemList = itemList;
		sendData.onClickEventHandler = onClickEventHandler;
		sendData.onSelectEventHandler = onSelectEventHandler;
		sendData.onCreateItemFuntor = onCreateItemFuntor;
		sendData.arrayList = arrayList;
		
		//! create item
		Pj1._gameMgr.gameObject.SendMessage("StartCreateItem",sendData);
	}
	
	/// <summary>
	/// Coroutine that links a pooled item into every "ItemSlot_" child of data.slotParent, sets
	/// both handlers and appends the item to data.itemList in child order.
	/// </summary>
	public static IEnumerator CreatedItem( SendItemData data )
	{
		// The waiting popup is shown only for more than kMaxCreateCount (50) children, then a 0.05
		// second wait runs in every case.
		if( data.slotParent.transform.childCount > kMaxCreateCount )
		CommonUi._waitingPopup.SetActive( true );
		yield return new WaitForSeconds( 0.05f );
		
		for( int j=0; j<data.slotParent.transform.childCount; ++j)
		{
			if( data.slotParent.transform.GetChild(j).name.StartsWith("ItemSlot_") == true )
			{
				CommonItem itemSlot = null;
				for( int k=0; k<data.slotParent.transform.GetChild(j).childCount; ++k )
				{
					// Old widgets in the slot are recognised by their "Item_" name prefix and
					// returned to the pool before a free one is taken.
					if( data.slotParent.transform.GetChild(j).GetChild(k).name.StartsWith("Item_") == true )
					{	//! die
						MoveEmptyObject( data.slotParent.transform.GetChild(j).GetChild(k).gameObject );	
					}	
				}
				if( itemSlot == null ) itemSlot = GetEmptyCommonItemData();
				
				itemSlot.LinkInit( data.slotParent.transform.GetChild(j).gameObject );
				itemSlot._onClickEventHandler = data.onClickEventHandler;
				itemSlot._onSelectEventHandler = data.onSelectEventHandler;
				data.itemList.Add( itemSlot );
			}
			
			// Yields a frame whenever j is a multiple of 50, counting every child and not only
			// slots. With 120 children it yields after indices 0, 50 and 100, spreading the work
			// over three extra frames.
			if( (j%kMaxCreateCount) == 0 ) yield return null;
		}
		
		if( data.onCreateItemFuntor != null ) data.onCreateItemFuntor( data.arrayList );		
		// Uses the same child-count test as the start, so the popup is hidden exactly when it was
		// shown, provided the child count did not change meanwhile.
		if( data.slotParent.transform.childCount > kMaxCreateCount )
		CommonUi._waitingPopup.SetActive( false );
	}
	
	/// <summary>
	/// Creates the bufferitem
	/// </summary>
	public static void  CreatedBufferItem( GameObject slotParent, Dictionary<string,CommonItem> itemList, OnClickEventHandler onClickEventHandler, OnSelectEventHandler onSelectEventHandler )
	{
		// Synchronous variant that keys each item by its slot suffix, so "ItemSlot_Head" is stored
		// under "Head". Two slots with the same suffix, or a key already in the dictionary, make
		// Dictionary.Add throw.
		for( int i=0; i<slotParent.transform.childCount; ++i)
		{
			if( slotParent.transform.GetChild(i).name.StartsWith("ItemSlot_") == true )
			{
				string selPartStr = slotParent.transform.GetChild(i).name.Substring("ItemSlot_".Length);
				CommonItem itemSlot = null;
				for( int j=0; j<slotParent.transform.GetChild(i).childCount; ++j)
				{	
					if( slotParent.transform.GetChild(i).GetChild(j).name.StartsWith("Item_") == true )
					{	//! die
						MoveEmptyObject( slotParent.transform.GetChild(i).GetChild(j).gameObject );	
					}	
				}
				if( itemSlot == null ) itemSlot = GetEmptyCommonItemData();	
				
				itemSlot.LinkInit( slotParent.transform.GetChild(i).gameObject );
				itemSlot._onClickEventHandler = onClickEventHandler;
				itemSlot._onSelectEventHandler = onSelectEventHandler;
				itemList.Add( selPartStr, itemSlot);
				slotParent.transform.GetChild(i).gameObject.SetActive( true );												
			}
		}
	}
	/// <summary>
	/// Builds a new non-pooled widget for every "ItemSlot_" child in one call; each item is flagged
	/// single-created, so Uninit destroys it.
	/// </summary>
	public static void  CreatedItem( GameObject slotParent, List<CommonItem> itemList, OnClickEventHandler onClickEventHandler, OnSelectEventHandler onSelectEventHandler )
	{
		for( int i=0; i<slotParent.transform.childCount; ++i)
		{
			if( slotParent.transform.GetChild(i).name.StartsWith("ItemSlot_") == true )
			{
				CommonItem item = new CommonItem();
				item._singleCreate = true;
				item.PreInit();
				item.LinkInit( slotParent.transform.GetChild(i).gameObject );
				item._onClickEventHandler = onClickEventHandler;
				item._onSelectEventHandler = onSelectEventHandler;
				itemList.Add( item );
				slotParent.transform.GetChild(i).gameObject.SetActive( true );												
			}
		}
	}
	/// <summary>
	/// Same as the slot-parent CreatedItem, then calls onCreateItemFuntor with arrayList once all
	/// slots are filled.
	/// </summary>
	public static void  CreatedDirectItem( GameObject slotParent, List<CommonItem> itemList, OnClickEventHandler onClickEventHandler, OnSelectEventHandler onSelectEventHandler, OnCreateItemFuntor onCreateItemFuntor, ArrayList arrayList )
	{
		for( int i=0; i<slotParent.transform.childCount; ++i)
		{
			if( slotParent.transform.GetChild(i).name.StartsWith("ItemSlot_") == true )
			{
				CommonItem item = new CommonItem();
				item._singleCreate = true;
				item.PreInit();
				item.LinkInit( slotParent.transform.GetChild(i).gameObject );
				item._onClickEventHandler = onClickEventHandler;
				item._onSelectEventHandler = onSelectEventHandler;
				itemList.Add( item );
				slotParent.transform.GetChild(i).gameObject.SetActive( true );												
			}
		}
		if( onCreateItemFuntor != null ) onCreateItemFuntor( arrayList );		
	}

	//====================================================//
	/// <summary>
	/// Depth Readjustments
	/// </summary>
	//====================================================//
	void DepthReadjustments( GameObject item, GameObject slot )
	{
		// Without a slot sprite the prefab's own depths and scale are kept.
		if( sprt_Slot == null ) return;
		// Layering is relative to the slot. With slot depth 10 the base is 13: grade 11, item and
		// texture 12, empty 13, hidden and level backgrounds 14, frame 15, frame light and better
		// 16, level sprite and max-level background 17, select, labels and effect background 18,
		// lock 19.
		int depth = sprt_Slot.depth + 3;
		
		sprt_Item		.depth = depth - 1;	
		sprt_Grade		.depth = depth - 2;	
		sprt_Frame		.depth = depth + 2;
		sprt_Unknown	.depth = depth + 1;	
		sprt_LackLevel	.depth = depth + 1;
		sprt_lvBg		.depth = depth + 1;	
		sprt_eqBg		.depth = depth + 1;
		sprt_upBg		.depth = depth + 1;
		sprt_Better		.depth = depth + 3;
		sprt_Select		.depth = depth + 5;
		sprt_level		.depth = depth + 4;
		sprt_Empty		.depth = depth;
		sprt_frameLight	.depth = sprt_Frame.depth + 1;	
		
		sprt_lock		.depth = sprt_Select.depth + 1;
		txur_Item		.depth = sprt_Item.depth;
		lbl_Equip		.depth = depth + 5;
		lbl_Level		.depth = depth + 5;
		lbl_ReqLevel	.depth = depth + 5;
		
		// The Level_Max group follows the required-level label and the level sprite so that it
		// draws in the same layers.
		GameObject levelMax = _childItemGo.transform.FindChild("Level_Max").gameObject;
		(levelMax.transform.FindChild("Label_MaxLevel_Text").GetComponent<UILabel>()).depth	= lbl_ReqLevel.depth;	
		(levelMax.transform.FindChild("Sprite_MaxLevel_bg").GetComponent<UISprite>()).depth	= sprt_level.depth;	

		//! Fx Clip 강화시 컬링 문제로 좀더 아래로 내림
		UISprite sprt_Fx = item.transform.FindChild("Item/Item_change/Item_Select/bg").GetComponent<UISprite>();			
		sprt_Fx.depth = depth + 5;
		
		//! 부모 크기에 맞게 조정
		float scale = (float)sprt_Slot.width / sprt_Frame.width;
		_itemGo.transform.localScale = Vector3.one * scale;
	}
	
	//====================================================//
	/// <summary>
	/// Optionally set more options
	/// </summary>
	//====================================================//
	UISprite	sprt_Slot;
	UISprite	sprt_Item;
	UISprite	sprt_Grade;     // 등급 그라데이션		
	UISprite	sprt_Frame;	//! Frame		
	UISprite	sprt_Unknown;		
	UISprite	sprt_LackLevel;		
	UISprite	sprt_lvBg;		
	UISprite	sprt_eqBg;		
	UISprite	sprt_upBg;		
	UISprite	sprt_Select;    //! Select		
	UISprite	sprt_Better;		
	UISprite	sprt_level;
	UISprite	sprt_lock; 			//! Lock
	UISprite	sprt_Up; 			//! Up point
	UISprite	sprt_Down; 			//! Down point
	UISprite	sprt_Empty;
	UISprite	sprt_frameLight;
	
	UITexture	txur_Item; 
	UILabel		lbl_Equip; 
	UILabel		lbl_Level; 
	UILabel		lbl_ReqLevel; 		//! Item Level
	int			_level;
	/// <summary>
	/// Fills the widget from an item record, or shows the empty look for null. heroLevel only
	/// colours the required-level label, and active_equipLabel gates the equipped marker.
	/// </summary>
	public void SetItem ( ItemData.Item itemData = null, bool active_equipLabel = true, int heroLevel = 0 )
	{
		_itemData = itemData;
		if( itemData != null )
		{		
			_itemGo.SetActive( true );
			
			//!잠김 아이템
			if( itemData._isLocked == true ){
				// A locked item shows a generic icon chosen by its type from the item table, and
				// Lock shows the hidden overlay. SetItem never calls Unlock, so clearing that
				// overlay for the next item is the caller's job.
				string type = ItemUtil.GetStrValue( itemData._code.ToString(), ItemUtil.DbAtrbBase.type );
				string iconSpriteName = ItemUtil.GetItemSpriteNameAsType( Convert.ToInt32(type) );
				Util.SetItemIcon( txur_Item, iconSpriteName, UIDrawCall.Clipping.AlphaClip );
				Lock();
			}
			else
			{
				ItemUtil.SetItemIconFromCode( txur_Item, itemData._code.ToString() );
			}

			// For code 0 the grade, frame and frame light lookups are skipped and the previous
			// sprites stay.
			if (itemData._code != 0) {
				sprt_Grade.spriteName = ItemUtil.GetItemGradeSpriteName (itemData._code, itemData._level);
				sprt_Grade.alpha = 1f;

				sprt_Frame.spriteName = ItemUtil.GetItemGradeSlotName (itemData._code);
				sprt_Frame.alpha = 1f;

				ItemUtil.SetItemTxurColor (txur_Item, itemData._code);
				int grade	= ItemUtil.GetIntValue(itemData._code.ToString(), ItemUtil.DbAtrbBase.grade );
				ItemUtil.SetItemFrameLight( sprt_frameLight, grade );
			}
			
			if( active_equipLabel )
			{
				// The equipped label and its background appear only when the item is bound to a
				// hero, i.e. _heroId is non-zero.
				lbl_Equip.gameObject.SetActive( itemData._heroId != (uint)0 );
				sprt_eqBg.gameObject.SetActive( itemData._heroId != (uint)0 );
			}
			else
			{
				lbl_Equip.gameObject.SetActive( false );
				sprt_eqBg.gameObject.SetActive( false );
			}
			
			// Levels 1 to 12 show the number and the upgrade sprites; level 13 and above shows the
			// Level_Max group instead; 0 or below shows neither. Level 5 shows "5", level 13 shows
			// Level_Max.
			if( itemData._level > 0 && itemData._level < 13 )
			{
				lbl_Level.text = string.Format( "{0}",itemData._level );
			}
			ItemUtil.SetItemLvBg( sprt_level, itemData._level );			
			lbl_Level.gameObject.SetActive( ( itemData._level > 0 && itemData._level < 13 )  );
			sprt_upBg.gameObject.SetActive( ( itemData._level > 0 && itemData._level < 13 ) );
			sprt_level.gameObject.SetActive( ( itemData._level > 0 && itemData._level < 13 ) );
			
			//! max level
			_childItemGo.transform.Find("Level_Max").gameObject.SetActive( itemData._level >= 13 );
		
			int reqLevel = ItemUtil.GetIntValue( _itemData._code.ToString(), ItemUtil.DbAtrbBase.reqLv );
			lbl_ReqLevel.text = string.Format( "Lv {0}", reqLevel );	
			// Red only when a hero level is given (above 0) and is below the requirement. Hero
			// level 10 against a requirement of 15 is red; hero level 0 is always white.
			if( heroLevel > 0 && heroLevel < reqLevel ){
				lbl_ReqLevel.color = Color.red;
			}else{
				lbl_ReqLevel.color = Color.white;
			}			
			lbl_ReqLevel.gameObject.SetActive(true);
			sprt_lvBg.gameObject.SetActive(true);
		}
		else
		{
			ItemUtil.UnloadItemIcon( txur_Item ); 
			sprt_Grade.spriteName	= "0";
			sprt_eqBg.gameObject.SetActive( false );
			sprt_upBg.gameObject.SetActive( false );
			sprt_lvBg.gameObject.SetActive( false );
			lbl_Level.gameObject.SetActive(false);
			lbl_Equip.gameObject.SetActive(false);
			lbl_ReqLevel.gameObject.SetActive(false);
		}
		
		// Exactly one of the "Item" and "Empty" children is visible.
		_childItemGo.SetActive( itemData != null );
		_childEmptyGo.SetActive( itemData == null );
	}
	/// <summary>
	/// Fills the widget from a bare code and level. It always stores a new record in _itemData, so
	/// IsEmpty returns false afterwards even for code 0, and GetItemData never returns null after
	/// this call.
	/// </summary>
	public void SetItem ( uint itemCode = 0, bool active_equipLabel = true, int level = 0, int heroLevel = 0 )
	{
		_itemCode = itemCode;
		_level = level;
		_itemData = new ItemData.Item();
		_itemData._code = _itemCode;
		_itemData._level = _level;
		if( itemCode != 0 )
		{		
			_itemGo.SetActive( true );
			
			ItemUtil.SetItemIconFromCode( txur_Item, itemCode.ToString() );
			
			// Here the equipped marker follows the flag directly; there is no hero to check.
			lbl_Equip.gameObject.SetActive( active_equipLabel );
			sprt_eqBg.gameObject.SetActive( active_equipLabel );
			
			sprt_Grade.spriteName = ItemUtil.GetItemGradeSpriteName( itemCode, level );
			sprt_Grade.alpha = 1f;
			
			sprt_Frame.spriteName = ItemUtil.GetItemGradeSlotName( itemCode );
			sprt_Frame.alpha = 1f;
			
			ItemUtil.SetItemTxurColor( txur_Item, itemCode );
			int grade	= ItemUtil.GetIntValue(itemCode.ToString(), ItemUtil.DbAtrbBase.grade );
			ItemUtil.SetItemFrameLight( sprt_frameLight, grade );	
			
			int reqLevel = ItemUtil.GetIntValue( _itemData._code.ToString(), ItemUtil.DbAtrbBase.reqLv );
			lbl_ReqLevel.text = string.Format( "Lv {0}", reqLevel );
			if( heroLevel > 0 && heroLevel < reqLevel )
				lbl_ReqLevel.color = Color.red;
			else
				lbl_ReqLevel.color = Color.white;
			
			if( _itemData._level > 0 && _itemData._level < 13 )
			{
				lbl_Level.text = string.Format( "{0}",_itemData._level );
			}
			ItemUtil.SetItemLvBg( sprt_level, _itemData._level );			
			lbl_Level.gameObject.SetActive(( _itemData._level > 0 && _itemData._level < 13 ));
			sprt_upBg.gameObject.SetActive(( _itemData._level > 0 && _itemData._level < 13 ));
			sprt_level.gameObject.SetActive(( _itemData._level > 0 && _itemData._level < 13 ));
			
			//! max level
			_childItemGo.transform.Find("Level_Max").gameObject.SetActive( _itemData._level >= 13 );
			lbl_ReqLevel.gameObject.SetActive(true);
			sprt_lvBg.gameObject.SetActive(true);
		}
		else
		{
			ItemUtil.UnloadItemIcon( txur_Item ); 
			sprt_Grade.spriteName	= "0";
			sprt_eqBg.gameObject.SetActive( false );
			sprt_upBg.gameObject.SetActive( false );
			sprt_lvBg.gameObject.SetActive( false );
			lbl_Level.gameObject.SetActive(false);
			lbl_Equip.gameObject.SetActive(false);
			lbl_ReqLevel.gameObject.SetActive(false);
		}
		
		_childItemGo.SetActive( itemCode != 0 );
		_childEmptyGo.SetActive( itemCode == 0 );
	}
	
	public void SetPos ( Vector3 pos )
	{
		// Moves the slot (the widget's parent), not the widget inside it.
		_itemGo.transform.parent.localPosition = pos;
	}
	
	/// <summary>
	/// Lets drags that start on the item scroll the given view; an existing UIDragScrollView is
	/// reused rather than duplicated.
	/// </summary>
	public void AddDragScrollView ( UIScrollView scrollView )
	{
		UIDragScrollView dragScrollView = _itemGo.GetComponent<UIDragScrollView>();
		if( dragScrollView == null ){
			_itemGo.AddComponent<UIDragScrollView>().scrollView = scrollView;
		}else{
			dragScrollView.scrollView = scrollView;			
		}
	}
	
	public void RemoveDragScrollView ()
	{
		// Safe after LinkUninit, when the widget is gone.
		if( _itemGo != null ) {
			UIDragScrollView dragScrollView = _itemGo.GetComponent<UIDragScrollView>();
			if( dragScrollView != null ) MonoBehaviour.Destroy( dragScrollView );
		}
	}

	//====================================================//
	/// <summary>
	/// Data
	/// </summary>
	//====================================================//
	bool	_isActive = false;
	public bool	_isNewPopup = false;
	public bool	_senseSelection = true;
	public bool IsActive ()
	{
		return _isActive;
	}
	public bool IsEmpty ()
	{
		// Empty only when there is no record and no code. SetItem(uint) always sets a record, so
		// only SetItem(null) on a cleared item, or LinkUninit, gives true.
		return ( _itemData == null && _itemCode == 0 );
	}
	public void Active ()
	{
		_isActive = true;
		// Shows or hides the whole slot, so this needs the widget to be parented to a slot.
		_itemGo.transform.parent.gameObject.SetActive( true );
	}
	public void Deactive ()
	{
		_isActive = false;
		_itemGo.transform.parent.gameObject.SetActive( false );
	}
	
	bool	_isSelected = false;
	public bool IsSelected() { return _isSelected; }
	
	public void Lock ()
	{
		// Shows the hidden-item overlay (sprt_Unknown); the sprt_lock sprite is driven by
		// OverStack instead.
		sprt_Unknown.gameObject.SetActive( true );
	}
	public void Unlock ()
	{
		sprt_Unknown.gameObject.SetActive( false );
	}
	
	public void OverStack( bool over )
	{
		sprt_lock.gameObject.SetActive( over );
	}
	
	/// <summary>
	/// Both parts stay hidden when called with no argument.
	/// </summary>
	public void LackLevel ( bool lockOfLevel = false )
	{
		//! 레벨 UI
		lbl_ReqLevel.gameObject.SetActive( lockOfLevel );
		sprt_LackLevel.gameObject.SetActive( lockOfLevel );       // 요구레벨 모자를때
	}
	
	/// <summary>
	/// The code from _itemData is used first, then _itemCode. Unlike SetItem, a hero level of 0 is
	/// compared directly, so with the default argument any positive requirement shows in red, e.g.
	/// requirement 5 against 0.
	/// </summary>
	public void ShowReqLevel( int heroLevel = 0 )
	{
		int reqLevel = 0;
		if( _itemData != null ){
			reqLevel = ItemUtil.GetIntValue( _itemData._code.ToString(), ItemUtil.DbAtrbBase.reqLv );
		}else{
			reqLevel = ItemUtil.GetIntValue( _itemCode.ToString(), ItemUtil.DbAtrbBase.reqLv );
		}
		lbl_ReqLevel.text = string.Format( "Lv {0}", reqLevel );		
		if( heroLevel < reqLevel ){
			lbl_ReqLevel.color = Color.red;	
		}else{
			lbl_ReqLevel.color = Color.white;
		}
		
		lbl_ReqLevel.gameObject.SetActive(true);
		sprt_lvBg.gameObject.SetActive(true);
	}
	public void HideReqLevel ()
	{
		lbl_ReqLevel.gameObject.SetActive(false);
		sprt_lvBg.gameObject.SetActive(false);
	}
	
	bool	_canSelecte = true;
	/// <summary>
	/// Stops both selection in OnClick and hits on the widget; the item root must have a
	/// BoxCollider or this fails.
	/// </summary>
	public void DonSelete ()
	{
		_canSelecte = false;
		_itemGo.GetComponent<BoxCollider>().enabled = false;
	}
	public void CanSelect ()
	{
		_canSelecte = true;
		_itemGo.GetComponent<BoxCollider>().enabled = true;
	}
		
	UInt32 _itemCode = 0;
	ItemData.Item _itemData;
	/// <summary>
	/// Replaces the record only; the visuals are not refreshed until SetItem is called.
	/// </summary>
	public void SetItemData ( ItemData.Item item )
	{
		_itemData = item;
	}
	public ItemData.Item GetItemData ()
	{
		return _itemData;
	}
	public GameObject GetItemObject ()
	{
		return _itemGo;
	}
	
	//! Anything
	public GameObject GetItemSlotObject ()
	{
		// Returns the slot after LinkInit, or the buffer parent while the item is pooled.
		return _itemGo.transform.parent.gameObject;
	}
	/// <summary>
	/// 성장 아이템 
	/// </summary>
	public void DifferentClass ()
	{
		lbl_ReqLevel.alpha = 0.25f;
		txur_Item.alpha = 0.25f;
		sprt_Grade.alpha = 0.15f;
		
		SetItemPower( false );
	}
	public void SameClass ()
	{
		lbl_ReqLevel.alpha = 1f;
		txur_Item.alpha = 1f;
		sprt_Grade.alpha = 1f;
	}
	/// <summary>
	/// item Power
	/// </summary>
	public void SetItemPower ( bool active )
	{
		// true shows only the up arrow; the down arrow is hidden in both cases. ShowPowerItemPoint
		// controls the down arrow alone, so calling SetItemPower after it hides the down arrow
		// again.
		if( active == true )
		{
			sprt_Up.gameObject.SetActive( true );
			sprt_Down.gameObject.SetActive( false );			
		}
		else
		{
			sprt_Up.gameObject.SetActive( false );
			sprt_Down.gameObject.SetActive( false );			
		}
		
	}
	public void ShowPowerItemPoint ( bool active )
	{
		if( active == true ){
			sprt_Down.gameObject.SetActive( true );
		}else{
			sprt_Down.gameObject.SetActive( false );
		}
	}

	//==================================================//
	/// <summary>
	/// Item event
	/// </summary>
	//==================================================//
	private void OnClick ( GameObject obj )
	{	        
		//! 비활성화 아이템
		if( IsActive() == false ) return;
		// Inactive items and items locked by DonSelete ignore the click entirely, keeping their
		// selection unchanged.
		if( _canSelecte == false ) return;
		
		// With _senseSelection off, clicks never change the selection. When the handler is called
		// with another object, this item deselects without raising events.
		if( _senseSelection )
		{
			//! 반응 자신만
			if( obj != _itemGo )
			{    	
				DeselectedItem ();
			}
			else
			{
				// The first click selects the item and calls both handlers through SelectedItem; a
				// second click deselects it and calls the select handler again with the same item.
				if( _isSelected == false )
				{
					SelectedItem();	
				}
				else
				{
					DeselectedItem ();
					if( _onSelectEventHandler != null ) _onSelectEventHandler( this );
				}							
			}
		}
	}
	/// <summary>
	/// With isEvent false only the highlight and flag change, and no handler runs.
	/// </summary>
	public void SelectedItem ( bool isEvent = true )
	{
		_isSelected = true;
		sprt_Select.gameObject.SetActive( true );
		
		if( isEvent == false ) return;
		
		if( _onSelectEventHandler != null ) _onSelectEventHandler(this);
		if( _onClickEventHandler != null ) _onClickEventHandler();
	}
	public void DeselectedItem ()
	{
		_isSelected = false;
		// The flag is cleared even when the widget was already destroyed, so this stays safe after
		// LinkUninit.
		if( _itemGo == null )
		{
			return;
		}
		sprt_Select.gameObject.SetActive( false );		
	}
	public void EventFx ()
	{
		_eventFxGo.SetActive( true );
		// Shows the event effect and plays its animation once; EndFxHandler is passed as the
		// callback and hides the effect object.
		_eventAni.AnimatorPlayCallback("ChangeItem_Select", EndFxHandler, false, AnimatorPlayer.Loop.Invalid);
	}
	
	private void EndFxHandler()
	{
		_eventFxGo.SetActive( false );
	}
	
	/// <summary>
	/// Key of the effect started by ActiveFx; -1 means none is playing.
	/// </summary>
	int activeFx_key = -1;
	public void ActiveFx ( FxMgr.FeedBackFunc feedbackFunc = null )
	{
		// The key that PlayFx returns is kept so that ClearActiveFx can destroy this effect later.
		activeFx_key = Pj1._fxMgr.PlayFx( "Effect/Fx_ItemActive", _itemGo.transform.position, 1.5f, feedbackFunc, true, false );
	}	
	public void ClearActiveFx ()
	{
		// Destroys the effect only when one was started, then marks none as playing so that a
		// second call does nothing.
		if( activeFx_key != -1 ) Pj1._fxMgr.DestroyFx( activeFx_key );
		activeFx_key = -1;
	}
}
