/*
 * Places a copy of the shared item template from CommonUi over a slot object and shows an item's
 * icon and grade on it. Init positions the copy on the slot, puts its sprites behind the slot's
 * depth, gives it a unique name and registers for clicks; Uninit unregisters and destroys it.
 * SetItem and SetItemAsItemCode change the icon later.
 */
using System;
using UnityEngine;

public class HtItem
{	
	private GameObject _itemGo = null;
	private string _itemGoName = string.Empty;

	/// <summary>
	/// Shared by all instances and never reset, so each Init produces a distinct name for OnClick
	/// to match against.
	/// </summary>
	private static int _htItemInstanceId = 0;
	
	public void Init(GameObject posSlot)
	{
		_itemGo = Util.AddUiObj(posSlot.transform.parent.gameObject
		                                        , CommonUi._commonGo.transform.Find("Anchor/Item").gameObject
		                                        , true);
		_itemGo.tag = posSlot.tag;
		_itemGo.transform.position = posSlot.transform.position;
		UiUtil.SetUiLayer(_itemGo.transform, _itemGo.transform.parent.gameObject.layer);

		SetItem(_itemGo);
		
		DepthReadjustments(_itemGo, posSlot);
		
		_itemGoName = string.Format("HtItem{0}", _htItemInstanceId);
		_itemGo.name = _itemGoName;
		++_htItemInstanceId;
		
		_itemGo.SetActive(true);

		Pj1._gameMgr.RegisterUiBtnOnClickHandler(this, OnClick);
	}
	
	public void Uninit()
	{
		Pj1._gameMgr.UnregisterUiBtnOnClickHandler(this);

		_itemGoName = string.Empty;
		UnityEngine.Object.Destroy(_itemGo);
		_itemGo = null;
	}

	public void SetItem(GameObject item, ItemData.Item itemData = null)
	{
		if (itemData != null)
		{
			SetItemAsItemCode(item, itemData._code, itemData._level, itemData._isLocked);
		}
		else
		{
			SetItemAsItemCode(item, 0, 0, false);
		}
	}

	public void SetItemAsItemCode(GameObject item, uint itemCode = 0, int itemLevel = 0, bool isLocked = false)
	{
		UISprite itemSprite = item.transform.Find("Sprite_Item").GetComponent<UISprite>();
		UISprite gradeSprite =item.transform.Find("Sprite_Grade").GetComponent<UISprite>();

		// A zero code clears both sprites to the sprite name "0".
		if (itemCode != 0)
		{
			gradeSprite.spriteName = ItemUtil.GetItemGradeSpriteName(itemCode, itemLevel);

			// A locked item shows the icon for its type, read from the item table, instead of its
			// own icon.
			if (isLocked == true)
			{
				string dbItemType = ItemUtil.GetStrValue(itemCode.ToString(), ItemUtil.DbAtrbBase.type);
				itemSprite.spriteName = ItemUtil.GetItemSpriteNameAsType(Convert.ToInt32(dbItemType));
			}
			else
			{
				itemSprite.spriteName = ItemUtil.GetItemSpriteName(itemSprite, itemCode);
			}
		}
		else
		{
			itemSprite.spriteName = "0";
			gradeSprite.spriteName = "0";
		}
	}

	public void SetItemAsItemCode(uint itemCode = 0, int itemLevel = 0, bool isLocked = false)
	{
		SetItemAsItemCode(_itemGo, itemCode, itemLevel, isLocked);
	}

	/// <summary>
	/// Puts the icon one depth below the slot and the grade two below. For example, slot depth 10
	/// gives 9 and 8, so both draw behind the slot sprite.
	/// </summary>
	private void DepthReadjustments(GameObject item, GameObject slot)
	{
		UISprite slotSprite = slot.GetComponent<UISprite>();		
		UISprite itemSprite = item.transform.Find("Sprite_Item").GetComponent<UISprite>();
		UISprite gradeSprite = item.transform.Find("Sprite_Grade").GetComponent<UISprite>();

		int slotDepth = slotSprite.depth;
		itemSprite.depth = slotDepth - 1;
		gradeSprite.depth = slotDepth - 2;
	}

	/// <summary>
	/// Reacts only when the clicked object carries this instance's generated name.
	/// </summary>
	public void OnClick(GameObject uiObj)
	{
		if (uiObj.name == _itemGoName)
		{
			Util.Print("Click");
		}
	}
}
