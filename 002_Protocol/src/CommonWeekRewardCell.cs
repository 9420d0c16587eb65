/*
 * Builds one scroll-list row for a reward tier by cloning a template object, filling its item
 * slots from a reward XML node, and opening an item tooltip when a slot is tapped. Init hands the
 * node to CommonItem.CreatedBufferItem inside an ArrayList, and PostCreateItemData takes it back
 * out to fill the slots through SetCell.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CommonWeekRewardCell : VerticalScrollCell
{
	private bool _isActive = false;
	private GameObject _rewardCellGo = null;
	private List<CommonItem> _rewardItemList = new List<CommonItem>();
	
	public void Init(GameObject addedItem, XmlNode rewardNode)
	{
		_rewardCellGo = Util.AddUiObj(addedItem.transform.parent.gameObject, addedItem, true);

		ArrayList arrayList = new ArrayList();
		arrayList.Add(rewardNode);
		
		CommonItem.CreatedBufferItem(_rewardCellGo, _rewardItemList, null, ItemInfoView, PostCreateItemData, arrayList);

		for (int i = 0; i < _rewardItemList.Count; ++i)
		{
			GameObject itemGo = _rewardItemList[i].GetItemObject();
			// Lets drags that start on an item scroll the parent UIScrollView.
			itemGo.AddComponent<UIDragScrollView>().scrollView = _rewardCellGo.transform.parent.GetComponent<UIScrollView>();
		}
		
		// The row size inherited from VerticalScrollCell comes from the Background sprite.
		width = _rewardCellGo.transform.Find("Background").GetComponent<UISprite>().width;
		height = _rewardCellGo.transform.Find("Background").GetComponent<UISprite>().height;
		
		Active();
	}
	
	private void PostCreateItemData(ArrayList arrayList)
	{
		SetCell(arrayList[0] as XmlNode);
	}
	
	public override void Uninit()
	{
		foreach (CommonItem item in _rewardItemList)
		{
			item.Uninit();
		}
		_rewardItemList.Clear();
		
        UnityEngine.Object.Destroy(_rewardCellGo);
        _rewardCellGo = null;
	}
	
    public bool IsActive()
    {
        return _isActive;
    }

    public void Active()
    {
        _isActive = true;
        _rewardCellGo.SetActive(true);
    }

    public void Deactive()
    {
        _isActive = false;
        _rewardCellGo.SetActive(false);
    }
	
	public override GameObject GetGameObject()
	{
		return _rewardCellGo;
	}
	
	public void SetPerfect()
	{
		_rewardCellGo.transform.Find("Label_Score").GetComponent<UILabel>().color = Color.yellow;
	}
	
	/// <summary>
	/// Child node i of the reward node fills slot i: an item node sets the item code, and a silver
	/// node shows its amount in ItemSlot_i. The loop stops when the node has fewer children than
	/// slots. The score text is start_point, or start_point~end_point when an end is present, e.g.
	/// 100~199.
	/// </summary>
	private void SetCell(XmlNode rewardNode)
	{
		for (int i = 0; i < _rewardItemList.Count; ++i)
		{		
			string pointText = rewardNode.Attributes["start_point"].Value;
			if (rewardNode.Attributes["end_point"] != null)
			{
				pointText = string.Format("{0}~{1}", pointText, rewardNode.Attributes["end_point"].Value);
			}
			_rewardCellGo.transform.Find("Label_Score").GetComponent<UILabel>().text = pointText;
			
			XmlNode itemNode = rewardNode.ChildNodes[i];
			if (itemNode == null)
				break;
			
			if (itemNode.Name == "item")
			{
				uint code = Convert.ToUInt32(itemNode.Attributes["code"].Value);
				_rewardItemList[i].SetItem(code, false);
				_rewardItemList[i]._isNewPopup = true;
			}
			else if (itemNode.Name == "silver")
			{
				string silverPoint = itemNode.InnerText;
				_rewardCellGo.transform.Find(string.Format("ItemSlot_{0}/Silver/Label_Silver", i)).GetComponent<UILabel>().text = silverPoint;
				_rewardCellGo.transform.Find(string.Format("ItemSlot_{0}/Silver", i)).gameObject.SetActive(true);
			}
		}
	}
	
	private void ItemInfoView(CommonItem itemSelect)
	{
		// Tapping an empty slot only clears its selection.
		if (itemSelect.IsEmpty())
		{
			itemSelect.DeselectedItem();
			return;
		}
		
		CommonTooltip tooltip = new CommonTooltip();
		// The tooltip is parented six levels above the row, at the right-side position.
		tooltip.Init(_rewardCellGo.transform.parent.parent.parent.parent.parent.parent.gameObject, CommonUi._tooltipRightPos, true);
		tooltip.SetFrameItemInfo(new CommonItemInfo(), itemSelect.GetItemData());
	}
}
