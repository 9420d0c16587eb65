using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The horizontal list of hero thumbnails of a navigator; _heroCodeList holds the codes in the
/// order of the list's items.
/// </summary>
public class HeroNaviScrollList
{
	public HtHorScrollList _htHorScrollList;
	public List<uint> _heroCodeList = new List<uint>();

	GameObject _scrollGo;
	GameObject _cellGo;

	// scrollGo holds the list, cellGo is the hidden sample thumbnail (its "Sprite_Hero" texture
	// sets the spacing).
	public void Init(GameObject scrollGo, GameObject cellGo, HtHorScrollList.ItemSelectionCb selectionCb, int maxCount)
	{
		_scrollGo = scrollGo;
		_cellGo = cellGo;
		_cellGo.SetActive(false);
		float width = _cellGo.transform.Find("Sprite_Hero").GetComponent<UITexture>().width;
		_htHorScrollList = new HtHorScrollList();
		_htHorScrollList.Init(_scrollGo, null, null, selectionCb, width + 10f, width, -1f, 0.2f, maxCount);
	}

	public void Uninit()
	{
		_htHorScrollList.Uninit();
		_htHorScrollList = null;
		_heroCodeList.Clear();
	}

	public void Update()
	{
		_htHorScrollList.Update();
	}

	public void SetHeroList(List<uint> heroCodeList)
	{
		_htHorScrollList.ClearItem();
		_heroCodeList = new List<uint>();
		foreach (uint code in heroCodeList)
			InsertHero(code);
	}

	public void InsertHero(uint code)
	{
		HtHorScrollListItem item = _htHorScrollList.InsertItem(code.ToString(), _cellGo, "Sprite_Hero");
		_heroCodeList.Add(code);
		Util.SetHeroThumb(item._go.transform.Find("Sprite_Hero").GetComponent<UITexture>(), code, false, UIDrawCall.Clipping.SoftClip);
		HeroData.Hero hero = GameData._heroData.GetHeroDataFromCode(code);
		if (hero != null)
			item._go.transform.Find("Label_Level").GetComponent<UILabel>().text = string.Format("Lv {0}", hero._level);
	}

	public void RemoveHero(uint code)
	{
		int index = _heroCodeList.IndexOf(code);
		if (index < 0)
			return;
		_htHorScrollList.DeleteItem(index);
		_heroCodeList.RemoveAt(index);
	}

	public uint GetSelectionHeroCode()
	{
		int index = _htHorScrollList.GetSelectionIdx();
		return index < 0 ? 0 : _heroCodeList[index];
	}

	/// <summary>
	/// Marks which heroes may be picked: those of the class and at least the level given
	/// (-1: any).
	/// </summary>
	public void UpdateCanSelect(int classType, int minLevel)
	{
		for (int i = 0; i < _heroCodeList.Count; ++i)
		{
			HeroData.Hero hero = GameData._heroData.GetHeroDataFromCode(_heroCodeList[i]);
			_htHorScrollList._uiHeroList[i].CanSelect = hero != null
				&& (classType < 0 || hero._classType == classType) && hero._level >= minLevel;
		}
	}

	/// <summary>
	/// Scrolls the list so the selected thumbnail sits at its left edge.
	/// </summary>
	public void SetScrollPosToSelectItem()
	{
		int index = _htHorScrollList.GetSelectionIdx();
		if (index < 0)
			return;
		UIPanel panel = _scrollGo.GetComponent<UIPanel>();
		float x = _htHorScrollList._uiHeroList[index]._go.transform.localPosition.x;
		Vector3 pos = panel.transform.localPosition;
		float dx = -x - pos.x;
		panel.transform.localPosition = new Vector3(-x, pos.y, pos.z);
		panel.clipOffset = new Vector2(panel.clipOffset.x - dx, panel.clipOffset.y);
	}
}
