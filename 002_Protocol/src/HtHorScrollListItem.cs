/*
 * Wraps one entry of a horizontal scrolling list. Init clones a prefab under the given parent,
 * claims a free prefab record from the owning HtHorScrollList, sizes the click collider to the
 * item spacing and hooks up drag scrolling. Selection, deploy, dispatch and expedition states are
 * kept as flags and mirrored onto optional marker children; the Reflash methods and ChangeProcess
 * reapply them from those flags. Scale tweens are either attached per transform and played with a
 * tint, or started on the root object and stopped by ChangeProcess.
 */
using UnityEngine;
using SmoothMoves;

public class HtHorScrollListItem
{
	public delegate void ItemSelectionCb(HtHorScrollListItem item, bool isSelected);

	
	public string _id = string.Empty;
	public GameObject _go = null;
	public float _selectionScale = 1.0f;
	public string _buttonName = string.Empty;
	/// <summary>
	/// Resting scale that ChangeProcess writes back onto the object after it stops any running
	/// tween.
	/// </summary>
	public Vector3 _scale = Vector3.one;
	bool _isSelected = false;
	public float _tweenScaleDurSec = 0.2f;
	/// <summary>
	/// Widest sprite width found in the prefab, set by Init whether or not an object was created;
	/// GetPixelWidth() returns it.
	/// </summary>
	public float _unselectionPixelWidth = 0.0f;
	public float _positionX = 0.0f;
	
	HtHorScrollList _htHorScrollList = null;
	/// <summary>
	/// Tween started by PlayTweenScaleToObject, kept so ChangeProcess can disable it.
	/// </summary>
	TweenScale _tweenScale = null;
	ItemSelectionCb _itemSelectionCb = null;
	
	bool _isDeploy = false;
	bool _isDispatchMark = false;
	bool _isExpedition = false;


	public float GetPixelWidth()
	{
		return _unselectionPixelWidth;
	}

	public bool CanSelect { get; set; }

	public bool GetSelect()
	{
		return _isSelected;
	}

	/// <summary>
	/// Adds a disabled TweenScale to tr, and to every descendant when recursively is set, so
	/// PlayTweenScale can later start them all; ignoreTimeScale false makes them follow
	/// Time.timeScale.
	/// </summary>
	public void AddTweenScaleToSprite(Transform tr, Vector3 from, Vector3 to, float dur, bool recursively)
	{
		TweenScale tweenScale = tr.gameObject.AddComponent<TweenScale>();
		if (tweenScale != null)
		{
			tweenScale.from = from;
			tweenScale.to = to;

			tweenScale.duration = dur;
			tweenScale.ignoreTimeScale = false;

			tweenScale.enabled = false;
		}

		if (recursively)
		{
			for (int i=0; i<tr.childCount; ++i)
				AddTweenScaleToSprite(tr.GetChild(i), from, to, dur, recursively);
		}
	}
	
	/// <summary>
	/// Enables and plays each TweenScale found on tr, and on its descendants when recursive.
	/// Forward tints the item's Sprite_Hero texture and Sprite_Slot sprite white, and reverse gives
	/// them the grey set here. The tinted children are looked up on _go, not on tr, so the tint is
	/// reapplied once for each tweened node.
	/// </summary>
	public void PlayTweenScale(Transform tr, bool isForward, bool recursively)
	{
		TweenScale tweenScale = tr.GetComponent<TweenScale>();
		if (tweenScale != null)
		{
			Transform trPtHero = _go.transform.Find("Sprite_Hero");
			UITexture pic = null;
			if (trPtHero != null)
			{
				pic = trPtHero.GetComponent<UITexture>();
			}
			
			Transform trPtSlot = _go.transform.FindChild("Sprite_Slot");
			UISprite slot = null;
			if (trPtSlot != null)
			{
				slot = trPtSlot.GetComponent<UISprite>();
			}
			
			tweenScale.enabled = true;
			if (isForward)
			{
				tweenScale.PlayForward();
				
				if (pic != null)
					pic.color = Color.white;
				if (slot != null)
					slot.color = Color.white;
			}
			else
			{
				tweenScale.PlayReverse();
				
				if (pic != null)
					pic.color = new Color(0.392f, 0.392f, 0.392f);
				if (slot != null)
					slot.color = new Color(0.392f, 0.392f, 0.392f);
			}
		}

		if (recursively)
		{
			for (int i=0; i<tr.childCount; ++i)
				PlayTweenScale(tr.GetChild(i), isForward, recursively);
		}
	}

	public void PlayTweenScaleToObject(Vector3 to, float dur)
	{
		_tweenScale = TweenScale.Begin(_go, dur, to);
	}

	/// <summary>
	/// Returns false and creates nothing when the list has no free prefab record, yet the width and
	/// the selection callback are still stored.
	/// </summary>
	public bool Init(HtHorScrollList htHorScroll
		, Transform parentTr
		, string buttonName
		, string itemId
		, GameObject prefab
		, string mainSpriteGoFindPath
		, ItemSelectionCb itemSelectionCb
		, float mainSpritePixelWidth
		, float itemIntervalPixel
		, float mainSpriteSelectionScalePixelWidth = -1.0f
		, float selectionScaleDurSec = -1.0f)
	{
		CanSelect = true;
		
		bool isInit = false;
		
		_htHorScrollList = htHorScroll;

		_id = itemId;
		_buttonName = buttonName;

		HtHorScrollList.CREATE_PREFAB_DATA emptyUsePrefabList = _htHorScrollList.GetEmptyUsePrefabList();
		if (emptyUsePrefabList != null)
		{
			_go = Util.AddUiObj(parentTr.gameObject, prefab, true);

			emptyUsePrefabList._objData = _go;

			_go.name = buttonName;
			_go.SetActive(true);

			// Records the hero list's current count as the link index of the claimed record.
			emptyUsePrefabList._linkIndex = _htHorScrollList._uiHeroList.Count;

			isInit = true;

			// Walks up from the parent to the nearest UIPanel. Only when that panel also has a
			// UIScrollView does the item get a UIDragScrollView, so that dragging on it moves the
			// list. The assert fires if no ancestor has a UIPanel.
			Transform tr = parentTr;
			while (true)
			{
				Util.Assert(tr != null, string.Empty);
				
				if (tr.GetComponent<UIPanel>() != null)
				{
					if (tr.GetComponent<UIScrollView>() != null && _go.GetComponent<UIDragScrollView>() == null)
						_go.AddComponent<UIDragScrollView>();

					break;
				}

				tr = tr.parent;
			}

			UISprite mainSprite = _go.transform.Find(mainSpriteGoFindPath).GetComponent<UISprite>();
			if (mainSprite != null)
			{
				float pixelScale = mainSpritePixelWidth / mainSprite.width;

				BoxCollider boxColl = _go.GetComponent<BoxCollider>();
				if (boxColl != null)
				{
					// The collider width works out to itemIntervalPixel. With spacing 120 and a
					// 100-wide sprite, itemWidth is 20 and the box is 120 by 100, so the gap
					// between items is clickable too.
					float itemWidth = itemIntervalPixel - mainSprite.width;
					boxColl.size = new Vector3(mainSprite.width + itemWidth, (float)mainSprite.height);
				}
			}
			else
			{
				UITexture mainTexture = _go.transform.Find(mainSpriteGoFindPath).GetComponent<UITexture>();
				if (mainTexture != null)
				{
					float pixelScale = mainSpritePixelWidth / mainTexture.width;
					
					BoxCollider boxColl = _go.GetComponent<BoxCollider>();
					if (boxColl != null)
					{
						float itemWidth = itemIntervalPixel - mainTexture.width;
						boxColl.size = new Vector3(mainTexture.width + itemWidth, (float)mainTexture.height);
					}
				}
			}

			// Lets the owning list apply its scroll settings to the item once the item is built.
			if (_htHorScrollList._activeScrollAttribute != null)
				_htHorScrollList._activeScrollAttribute(this);
		}

		_unselectionPixelWidth = GetPixelWidth(prefab);

		_itemSelectionCb = itemSelectionCb;
		
		return isInit;
	}

	/// <summary>
	/// Unloads the texture and material of every UITexture under the object through
	/// ResourcesBundle, then drops the reference.
	/// </summary>
	public void Uninit()
	{
		if (_go != null)
		{
			UITexture[] texture = _go.transform.GetComponentsInChildren<UITexture>();
			for (int i = 0; i < texture.Length; ++i)
			{
				if (texture[i] != null)
				{
					if (texture[i].mainTexture != null)
						ResourcesBundle.UnloadAsset(texture[i].mainTexture);

					if (texture[i].material != null)
						ResourcesBundle.UnloadAsset(texture[i].material);
				}
			}

			_go = null;
		}
	}

	public float GetPixelWidth(GameObject obj)
	{
		return UiUtil.GetMaxSpriteDimensionWidth(obj.transform);
	}

	public void SetLocalPosX(float localPosX)
	{
		if (_go != null)
		{
			Vector3 pos = _go.transform.localPosition;
			pos.x = localPosX;
			
			_go.transform.localPosition = pos;
		}
		
		_positionX = localPosX;
	}

	public bool IsSelected()
	{
		return _isSelected;
	}
	
	/// <summary>
	/// Does nothing when the state is unchanged or CanSelect is false, so a locked item can be
	/// neither selected nor unselected. Otherwise it shows Sprite_Slot_select, or Sprite_Select
	/// when the first is absent, and fires the callback once for each real change.
	/// </summary>
	public void SetSelection(bool isSelected)
	{
		if (isSelected == _isSelected)
			return;
		
		if (CanSelect == false)
			return;
		
		_isSelected = isSelected;
		
		if (_go != null)
		{
			Transform trPtSlotSelect = _go.transform.FindChild("Sprite_Slot_select");
			if (trPtSlotSelect != null)
			{
				trPtSlotSelect.gameObject.SetActive(_isSelected);
			}
			else
			{
				Transform trPtSelect = _go.transform.FindChild("Sprite_Select");
				if (trPtSelect != null)
				{
					trPtSelect.gameObject.SetActive(_isSelected);
				}
			}
		}
		
		if (_itemSelectionCb != null)
			_itemSelectionCb(this, _isSelected);
	}
	
	/// <summary>
	/// Stores the flag before touching the object, so ReflashDeploy can reapply it even if the
	/// object or its Deploy child was missing when this ran; the dispatch and expedition setters
	/// follow the same pattern.
	/// </summary>
	public void SetDeploy(bool flag)
	{
		_isDeploy = flag;
		if (_go != null)
		{
			Transform trPtSlot = _go.transform.FindChild("Deploy");
			if (trPtSlot != null)
				trPtSlot.gameObject.SetActive(_isDeploy);
		}
	}

	public void SetDispatchMark(bool flag)
	{
		_isDispatchMark = flag;
		
		if (_go != null)
		{
			Transform trMarkObj = _go.transform.FindChild("Dispatch");
			if (trMarkObj != null)
				trMarkObj.gameObject.SetActive(_isDispatchMark);
		}
	}

	public void SetExpedition(bool flag)
	{
		_isExpedition = flag;
		
		if (_go != null)
		{
			Transform trMarkObj = _go.transform.FindChild("Expedition");
			if (trMarkObj != null)
				trMarkObj.gameObject.SetActive(_isExpedition);
		}
	}

	/// <summary>
	/// Reapplies the stored selection to the marker children without firing the callback, unlike
	/// SetSelection.
	/// </summary>
	public void ReflashSelection()
	{
		if (_go != null)
		{
			Transform trPtSlotSelect = _go.transform.FindChild("Sprite_Slot_select");
			if (trPtSlotSelect != null)
			{
				trPtSlotSelect.gameObject.SetActive(_isSelected);
			}
			else
			{
				Transform trPtSelect = _go.transform.FindChild("Sprite_Select");
				if (trPtSelect != null)
				{
					trPtSelect.gameObject.SetActive(_isSelected);
				}
			}
		}
	}

	public void ReflashDeploy()
	{
		SetDeploy(_isDeploy);
	}
	
	public void ReflashDispatchMark()
	{
		SetDispatchMark(_isDispatchMark);
	}

	public void ReflashExpedition()
	{
		SetExpedition(_isExpedition);
	}

	/// <summary>
	/// Restores every marker from the stored flags, then disables the running tween before
	/// resetting the scale to _scale, because an enabled tween keeps writing the scale.
	/// </summary>
	public void ChangeProcess()
	{
		ReflashSelection();
		ReflashDeploy();
		ReflashDispatchMark();
		ReflashExpedition();

		if (_tweenScale != null)
		{
			_tweenScale.enabled = false;
			_tweenScale = null;
		}

		if (_go != null)
		{
			_go.transform.localScale = _scale;
		}
	}
}
