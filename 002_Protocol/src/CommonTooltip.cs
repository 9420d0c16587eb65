using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// A tooltip object under a parent at a position; one info frame (item, hero, unit, wanted,
/// picture) is shown in it. Open tooltips are kept in CommonUi._commonTooltipList.
/// </summary>
public class CommonTooltip
{
	public delegate void OnCloseHandler(CommonTooltip tooltip);

	public OnCloseHandler _onCloseHandler = null;
	public bool _useOppositeSideAdditionalView = false;

	private GameObject _tooltipGo = null;
	private CommonItemInfo _itemFrame = null;
	private bool _removeOnBnHero = false;
	private System.Action _frameActive = null;
	private System.Action _frameDeactive = null;
	private System.Action _frameUninit = null;

	/// <summary>
	/// With clearOthers every open tooltip is closed first.
	/// </summary>
	public void Init(GameObject parent, Vector3 pos, bool useOppositeSideAdditionalView = false, bool clearOthers = false)
	{
		if (clearOthers)
			CommonUi.TooltipClear();

		_useOppositeSideAdditionalView = useOppositeSideAdditionalView;

		GameObject go = new GameObject("Tooltip");
		Util.SetParent(parent, go);
		go.transform.localPosition = pos;
		NGUITools.SetLayer(go, go.layer + CommonUi.GetCommonPopupCount() + CommonUi._layerOffset);

		SetTooltipGo(go);
		Pj1._gameMgr.RegisterUiBtnOnClickHandler(this, OnClick);
		CommonUi._commonTooltipList.Add(go, this);
	}

	protected void SetTooltipGo(GameObject go)
	{
		_tooltipGo = go;
	}

	public GameObject GetTooltipGo()
	{
		return _tooltipGo;
	}

	public CommonItemInfo GetItemFrame()
	{
		return _itemFrame;
	}

	private void SetFrameCalls(string tooltipName, System.Action active, System.Action deactive, System.Action uninit)
	{
		_tooltipGo.name = tooltipName;
		_frameActive = active;
		_frameDeactive = deactive;
		_frameUninit = uninit;
	}

	public void SetFrame(CommonUnit unit, string targetId, string name, string level, bool isReverse = false, bool isCompare = false, bool removeOnBnHero = true)
	{
		SetFrameCalls("UnitInfo", unit.Active, unit.Deactive, unit.Uninit);
		unit.Init(this, null, null, targetId, name, level, isReverse, isCompare, removeOnBnHero);
	}

	public void SetFrame(CommonUnit unit, TeamData.Team team, XmlNode teamNode, bool isReverse = false, bool isCompare = false, bool removeOnBnHero = true)
	{
		SetFrameCalls("UnitInfo", unit.Active, unit.Deactive, unit.Uninit);
		unit.Init(this, team, teamNode, isReverse, isCompare, removeOnBnHero);
	}

	public void SetFrameHeroInfo(CommonHeroInfo info, XmlNode heroInfo, List<XmlNode> itemList, bool removeOnBnHero = false)
	{
		_removeOnBnHero = removeOnBnHero;
		SetFrameCalls("HeroInfo", info.Active, info.Deactive, info.Uninit);
		info.Init(this, heroInfo, itemList);
		Active();
	}

	public void SetFrameHeroInfo(CommonHeroInfo info, HeroData.Hero hero, bool removeOnBnHero = false)
	{
		_removeOnBnHero = removeOnBnHero;
		SetFrameCalls("HeroInfo", info.Active, info.Deactive, info.Uninit);
		info.Init(this, hero);
		Active();
	}

	public void SetFrameWantedInfo(CommonWantedInfo info, HeroData.Hero hero, bool reverse = false, bool removeOnBnHero = false)
	{
		_removeOnBnHero = removeOnBnHero;
		SetFrameCalls("WantedInfo", info.Active, info.Deactive, info.Uninit);
		info.Init(this, hero, reverse);
	}

	/// <summary>
	/// The texts and handlers go to the item frame as they are: the portrait sprite name, then the
	/// button texts and the button handlers.
	/// </summary>
	public void SetFrameItemInfo(CommonItemInfo info, ItemData.Item item, string portrait = null, string text1 = null, string text2 = null, string text3 = null, string text4 = null, string text5 = null,
	                             CommonItemInfo.OnClickHandler handler1 = null, CommonItemInfo.OnClickHandler handler2 = null, CommonItemInfo.OnClickHandler handler3 = null)
	{
		_itemFrame = info;
		SetFrameCalls("ItemInfo", info.Active, info.Deactive, info.Uninit);
		info.Init(this, item, portrait, text1, text2, text3, text4, text5, handler1, handler2, handler3);
		Active();
	}

	public void SetFramePictureInfo(CommonPictureInfo info, XmlNode heroNode, object picture)
	{
		SetFrameCalls("PictureInfo", info.Active, info.Deactive, info.Uninit);
		info.Init(this, heroNode, picture);
		Active();
	}

	public virtual void Active()
	{
		if (_frameActive != null)
			_frameActive();
	}

	public virtual void Deactive()
	{
		if (_frameDeactive != null)
			_frameDeactive();
	}

	/// <summary>
	/// The frame's Uninit destroys the tooltip object; a tooltip with no frame destroys it here.
	/// </summary>
	public virtual void Uninit()
	{
		if (_tooltipGo == null)
			return;

		CommonUi._commonTooltipList.Remove(_tooltipGo);
		Pj1._gameMgr.UnregisterUiBtnOnClickHandler(this);

		if (_frameUninit != null)
			_frameUninit();
		else
			Object.Destroy(_tooltipGo);
		_tooltipGo = null;
		_frameActive = null;
		_frameDeactive = null;
		_frameUninit = null;
		_itemFrame = null;

		if (_onCloseHandler != null)
			_onCloseHandler(this);
	}

	/// <summary>
	/// Bn_Close inside the tooltip closes it; so does Bn_Hero when the frame asked for it.
	/// </summary>
	public virtual void OnClick(GameObject uiObj)
	{
		if (_tooltipGo == null || !uiObj.transform.IsChildOf(_tooltipGo.transform))
			return;

		if (uiObj.name == "Bn_Close" || (_removeOnBnHero && uiObj.name == "Bn_Hero"))
			Uninit();
	}
}
