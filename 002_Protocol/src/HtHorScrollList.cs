using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A horizontal list of items under a scroll object, at most maxCount of them, one interval
/// apart. Clicking an item selects it and calls the selection callback with its index.
/// </summary>
public class HtHorScrollList
{
	public delegate void ItemSelectionCb(int selItemIdx);
	public delegate void ActiveScrollAttribute(HtHorScrollListItem item);

	/// <summary>
	/// One of the maxCount object records: the item object and the index its item was added at
	/// (written by HtHorScrollListItem, read by nothing).
	/// </summary>
	public class CREATE_PREFAB_DATA
	{
		public GameObject _objData = null;
		public int _linkIndex = -1;
	}

	private const string kGoNamePrefix = "HorItem_";

	public List<HtHorScrollListItem> _uiHeroList = new List<HtHorScrollListItem>();
	public ActiveScrollAttribute _activeScrollAttribute = null;

	private GameObject _scrollGo;
	private GameObject _prevBtnGo;
	private GameObject _nextBtnGo;
	private ItemSelectionCb _selectionCb;
	private float _itemIntervalPixel;
	private float _mainSpritePixelWidth;
	private float _selectionScalePixelWidth;
	private float _selectionScaleDurSec;
	private List<CREATE_PREFAB_DATA> _prefabDataList = new List<CREATE_PREFAB_DATA>();
	private int _selectionIdx = -1;

	/// <summary>
	/// The previous and next buttons, when given, move the selection by one. A selection scale
	/// width of -1 keeps the selected item's size.
	/// </summary>
	public void Init(GameObject scrollGo, GameObject prevBtnGo, GameObject nextBtnGo, ItemSelectionCb selectionCb, float itemIntervalPixel, float mainSpritePixelWidth, float selectionScalePixelWidth, float selectionScaleDurSec, int maxCount)
	{
		_scrollGo = scrollGo;
		_prevBtnGo = prevBtnGo;
		_nextBtnGo = nextBtnGo;
		_selectionCb = selectionCb;
		_itemIntervalPixel = itemIntervalPixel;
		_mainSpritePixelWidth = mainSpritePixelWidth;
		_selectionScalePixelWidth = selectionScalePixelWidth;
		_selectionScaleDurSec = selectionScaleDurSec;

		for (int i = 0; i < maxCount; i++)
			_prefabDataList.Add(new CREATE_PREFAB_DATA());

		Pj1._gameMgr.RegisterUiBtnOnClickHandler(this, OnClick);
	}

	public void Uninit()
	{
		Pj1._gameMgr.UnregisterUiBtnOnClickHandler(this);
		ClearItem();
		_prefabDataList.Clear();
	}

	public string GetGoNamePrefix()
	{
		return kGoNamePrefix;
	}

	public CREATE_PREFAB_DATA GetEmptyUsePrefabList()
	{
		for (int i = 0; i < _prefabDataList.Count; i++)
		{
			if (_prefabDataList[i]._objData == null)
				return _prefabDataList[i];
		}
		return null;
	}

	/// <summary>
	/// Adds an item at the end; with select it becomes the selection.
	/// </summary>
	public HtHorScrollListItem InsertItem(string itemId, GameObject prefab, string mainSpriteGoFindPath, HtHorScrollListItem.ItemSelectionCb itemSelectionCb = null, bool select = false, float posOffsetX = 0.0f, bool show = true, string buttonName = null)
	{
		HtHorScrollListItem item = new HtHorScrollListItem();
		float selectionScaleDurSec = _selectionScalePixelWidth > 0.0f ? _selectionScaleDurSec : -1.0f;
		item.Init(this, _scrollGo.transform, buttonName != null ? buttonName : kGoNamePrefix + itemId, itemId, prefab, mainSpriteGoFindPath, itemSelectionCb, _mainSpritePixelWidth, _itemIntervalPixel, _selectionScalePixelWidth, selectionScaleDurSec);
		item.SetLocalPosX(_uiHeroList.Count * _itemIntervalPixel + posOffsetX);
		if (item._go != null)
			item._go.SetActive(show);
		_uiHeroList.Add(item);

		if (select)
			SetSelection(_uiHeroList.Count - 1);
		return item;
	}

	public void DeleteItem(int itemIdx)
	{
		if (itemIdx < 0 || itemIdx >= _uiHeroList.Count)
			return;

		HtHorScrollListItem item = _uiHeroList[itemIdx];
		ReleaseItem(item);
		_uiHeroList.RemoveAt(itemIdx);

		if (_selectionIdx == itemIdx)
			_selectionIdx = -1;
		else if (_selectionIdx > itemIdx)
			_selectionIdx--;

		for (int i = itemIdx; i < _uiHeroList.Count; i++)
			_uiHeroList[i].SetLocalPosX(i * _itemIntervalPixel);
	}

	private void ReleaseItem(HtHorScrollListItem item)
	{
		for (int i = 0; i < _prefabDataList.Count; i++)
		{
			if (item._go != null && _prefabDataList[i]._objData == item._go)
				_prefabDataList[i]._objData = null;
		}

		GameObject go = item._go;
		item.Uninit();
		Object.Destroy(go);
	}

	public void ClearItem()
	{
		for (int i = 0; i < _uiHeroList.Count; i++)
			ReleaseItem(_uiHeroList[i]);
		_uiHeroList.Clear();
		_selectionIdx = -1;
	}

	public void ClearSelection()
	{
		for (int i = 0; i < _uiHeroList.Count; i++)
		{
			_uiHeroList[i].SetSelection(false);
			_uiHeroList[i].ChangeProcess();
		}
		_selectionIdx = -1;
	}

	public int GetSelectionIdx()
	{
		return _selectionIdx;
	}

	public HtHorScrollListItem GetSelectionObj()
	{
		return _selectionIdx == -1 ? null : _uiHeroList[_selectionIdx];
	}

	/// <summary>
	/// Stops the scale tweens and puts every item back to its marks and base size.
	/// </summary>
	public void TweenCancle()
	{
		for (int i = 0; i < _uiHeroList.Count; i++)
			_uiHeroList[i].ChangeProcess();
	}

	/// <summary>
	/// An item that may not be selected leaves the selection as it was.
	/// </summary>
	public void SetSelection(int itemIdx)
	{
		HtHorScrollListItem item = _uiHeroList[itemIdx];
		if (!item.CanSelect)
			return;

		if (_selectionIdx != -1 && _selectionIdx != itemIdx)
		{
			HtHorScrollListItem oldItem = _uiHeroList[_selectionIdx];
			oldItem.SetSelection(false);
			if (_selectionScalePixelWidth > 0.0f)
				oldItem.PlayTweenScaleToObject(oldItem._scale, _selectionScaleDurSec);
		}

		item.SetSelection(true);
		if (_selectionScalePixelWidth > 0.0f)
			item.PlayTweenScaleToObject(item._scale * (_selectionScalePixelWidth / _mainSpritePixelWidth), _selectionScaleDurSec);
		_selectionIdx = itemIdx;

		if (_selectionCb != null)
			_selectionCb(itemIdx);
	}

	public void Update()
	{
	}

	public void OnClick(GameObject uiObj)
	{
		if (_uiHeroList.Count == 0)
			return;

		if (_prevBtnGo != null && uiObj == _prevBtnGo)
		{
			SetSelection(Mathf.Max(_selectionIdx - 1, 0));
			return;
		}
		if (_nextBtnGo != null && uiObj == _nextBtnGo)
		{
			SetSelection(Mathf.Min(_selectionIdx + 1, _uiHeroList.Count - 1));
			return;
		}

		for (int i = 0; i < _uiHeroList.Count; i++)
		{
			if (_uiHeroList[i]._go == uiObj)
			{
				SetSelection(i);
				return;
			}
		}
	}
}
