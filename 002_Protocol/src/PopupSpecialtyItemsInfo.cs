/*
 * Shows a popup that lists specialty items in a five-column grid inside a scrollable panel. Init
 * loads the page hidden and records the panel's unscrolled clip range and position.
 * OpenItemInfoPopup resets the scroll, rebuilds slot objects from the template ItemSlot_0 and
 * passes the codes to CommonItem.CreatedBufferItem, which calls back PostCreateItemData to fill
 * each item. CloseItemInfoPopup releases the items and hides the page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopupSpecialtyItemsInfo
{
	private GameObject _popupGetItemList = null;
	private UIPanel _panel;
	private List<CommonItem> _getItemList = new List<CommonItem>();
	private Vector3 _defaultPos = Vector3.zero;
	private Vector4 _defaultClipRange = Vector4.zero;

	public PopupSpecialtyItemsInfo()
	{
		
	}

	public void Init(int layerIdx)
	{
		_popupGetItemList = Util.AddUiPage(layerIdx, 
		                                   "UiPage/UI_Popup_SpecialtyItemsInfo", 
		                                   true, 
		                                   true, 
		                                   true,
		                                   true);

		_popupGetItemList.SetActive(false);
		
		_panel = _popupGetItemList.transform.Find("Anchor/Specialties").GetComponent<UIPanel>();
		// Kept so SetDefaultScroll can undo any scrolling each time the popup opens.
		_defaultClipRange = _panel.clipRange;
		_defaultPos = _panel.gameObject.transform.localPosition;
	}

	public void Uninit()
	{
		_panel = null;

		GameObject.Destroy(_popupGetItemList);
		_popupGetItemList = null;
	}
	
	public void SetDefaultScroll()
	{
		// A running SpringPanel would keep moving the panel after the reset, so it is stopped
		// first.
		if(_panel.gameObject.GetComponent<SpringPanel>() != null)
		{
			_panel.gameObject.GetComponent<SpringPanel>().enabled = false;
		}
		
		_panel.clipRange = _defaultClipRange;
		_panel.gameObject.transform.localPosition = _defaultPos;
	}

	public void OpenItemInfoPopup(List<int> specialtyItemCodeList, uint defaultCode)
	{
		SetDefaultScroll();
		
		_popupGetItemList.SetActive(true);

		int deleteCount = 1;

		// Removes ItemSlot_1, ItemSlot_2 and so on from the last opening, stopping at the first
		// missing number; the template ItemSlot_0 stays.
		while(true)
		{
			Transform tr = _popupGetItemList.transform.Find(string.Format("Anchor/Specialties/scroll_view_item_parent/ItemSlot_{0}", deleteCount));

			if(tr != null)
			{
				GameObject.DestroyImmediate( tr.gameObject, true);
			}
			else
			{
				break;
			}


			deleteCount += 1;
		}

		GameObject slotSample = _popupGetItemList.transform.FindChild("Anchor/Specialties/scroll_view_item_parent/ItemSlot_0").gameObject;
		float posY = slotSample.transform.localPosition.y;

		Vector2 gap = new Vector2(10, 10);
		Vector2 slotSize = new Vector2(100, 100);

		// Columns run from -2 to 2 and rows step down by 110 units. Slot 7 gives column 7 % 5 - 2
		// = 0 and row 1, so it lands at x 0, y posY - 110. Slot 0 keeps the template's place.
		for (int slotIdx = 1; slotIdx < specialtyItemCodeList.Count; slotIdx++)
		{
			int posXIdx = slotIdx % 5 - 2;
			int posYIdx = slotIdx / 5;
			
			float gapXTotal = (slotSize.x + gap.x) * posXIdx;
			float gapYTotal = (slotSize.y + gap.y) * posYIdx;

			Transform slotTr = _popupGetItemList.transform.Find(string.Format("Anchor/Specialties/scroll_view_item_parent/ItemSlot_{0}", slotIdx));

			GameObject slotObj = null;
			if(slotTr == null)
			{
				slotObj = Util.CreateGameObject(slotSample, null, true);
				slotObj.name = string.Format("ItemSlot_{0}", slotIdx);
			}
			else
			{
				slotObj = slotTr.gameObject;	
			}

			slotObj.transform.parent = slotSample.transform.parent;
			slotObj.transform.localScale = Vector3.one;
			slotObj.transform.localPosition = new Vector3(gapXTotal, posY - gapYTotal , 0);
			slotObj.SetActive(false);
		}

		// PostCreateItemData reads these back: index 0 is the code list and index 1 is the code to
		// preselect.
		ArrayList arrayList = new ArrayList();
		arrayList.Add(specialtyItemCodeList);
		arrayList.Add(defaultCode);
		
		CommonItem.CreatedBufferItem(_popupGetItemList.transform.Find("Anchor/Specialties/scroll_view_item_parent").gameObject, _getItemList, null, OnGetItemClickHandler, PostCreateItemData, arrayList);
	}

	void PostCreateItemData(ArrayList arrayList)
	{
		List<int> specialtyItemCodeList = arrayList[0] as List<int>;

		// Items are paired with codes by index, so the code list must be at least as long as
		// _getItemList. The added UIDragScrollView lets a drag on an item scroll the list.
		for(int i = 0; i < _getItemList.Count; i++)
		{
			_getItemList[i].GetItemObject().AddComponent<UIDragScrollView>().scrollView = 
                _popupGetItemList.transform.Find("Anchor/Specialties").GetComponent<UIScrollView>();

			_getItemList[i].SetItem((uint)specialtyItemCodeList[i], false, 0, 0);

			if(_getItemList[i].GetItemData()._code == (uint)arrayList[1])
			{
				_getItemList[i].SelectedItem(true);
			}
		}
	}

	public void CloseItemInfoPopup()
    {       
        // Items are only released when the popup is visible.
        if ( !_popupGetItemList.activeInHierarchy )
        {
            return;
        }

		foreach (CommonItem ci in _getItemList)
        {
			ci.Uninit();
        }
        _getItemList.Clear();
		
        _popupGetItemList.SetActive(false);
    }

	private void OnGetItemClickHandler(CommonItem selectItem)
	{
		// Removes the item previously shown under ItemInfo before the tooltip is rebuilt for the
		// clicked one.
		if(_popupGetItemList.transform.Find("Anchor/ItemInfo/ItemSlot_0/Item_0") != null)
		{
			GameObject.Destroy(_popupGetItemList.transform.Find("Anchor/ItemInfo/ItemSlot_0/Item_0").gameObject);
		}
		
		CommonUi.SetTooltip(_popupGetItemList.transform.Find("Anchor/ItemInfo"), selectItem.GetItemData()._code, 0, 0, null, null, null, false, selectItem.GetItemData().GetPolish());
	}
}
