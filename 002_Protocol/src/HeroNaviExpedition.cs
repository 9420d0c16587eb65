/*
 * Shows the expedition members who are not in the current expedition team as a scroll list of
 * thumbnails, and blocks picking members at zero hp. Init must run before Active, which builds the
 * list of codes, shows the object and hands the codes to UpdateHeroList. The codes and
 * _heroNaviScrollList._heroCodeList keep one order. MarkHp relies on that order to match each
 * index to its thumbnail.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The list of expedition members not yet placed in the expedition team; members without hp
/// left cannot be picked.
/// </summary>
public class HeroNaviExpedition
{
	public HeroNaviScrollList _heroNaviScrollList;

	GameObject _go;

	public void Init(GameObject go, HtHorScrollList.ItemSelectionCb selectionCb)
	{
		_go = go;
		_heroNaviScrollList = new HeroNaviScrollList();
		// The list is sized for every member, which is the most that Active can list.
		_heroNaviScrollList.Init(_go.transform.Find("ScrollView").gameObject, _go.transform.Find("HeroCell").gameObject, selectionCb, GameData._expeditionData.GetMembersCount());
	}

	public void Uninit()
	{
		_heroNaviScrollList.Uninit();
		_heroNaviScrollList = null;
		_go = null;
	}

	/// <summary>
	/// Lists the members outside the current team; with sort, living members first and higher
	/// levels before lower.
	/// </summary>
	public void Active(bool sort)
	{
		List<uint> codes = new List<uint>();
		for (int i = 0; i < GameData._expeditionData.GetMembersCount(); ++i)
		{
			HeroData.Hero member = GameData._expeditionData.GetMember(i);
			if (GameData._expeditionData.GetCurTeam().GetDpHero(member._id) == null)
				codes.Add(member._code);
		}
		_go.SetActive(true);
		UpdateHeroList(codes, sort);
	}

	public void Deactive()
	{
		_go.SetActive(false);
	}

	public void Update()
	{
		_heroNaviScrollList.Update();
	}

	public void UpdateHeroList(List<uint> heroCodeList, bool sort)
	{
		if (sort)
		{
			heroCodeList.Sort((c1, c2) =>
			{
				HeroData.Hero h1 = GameData._expeditionData.GetMemberFromCode(c1);
				HeroData.Hero h2 = GameData._expeditionData.GetMemberFromCode(c2);
				// Members with hp above zero come before those without, and within each group the
				// higher level comes first. For example, a member with hp 0 at level 30 sorts
				// after one with hp 5 at level 10.
				return h1._hp > 0 != h2._hp > 0 ? (h2._hp > 0).CompareTo(h1._hp > 0) : h2._level.CompareTo(h1._level);
			});
		}
		_heroNaviScrollList.SetHeroList(heroCodeList);
		for (int i = 0; i < heroCodeList.Count; ++i)
			MarkHp(i);
	}

	public void InsertHero(uint heroCode)
	{
		_heroNaviScrollList.InsertHero(heroCode);
		// The new code is appended last, so its thumbnail is the last one.
		MarkHp(_heroNaviScrollList._heroCodeList.Count - 1);
	}

	void MarkHp(int index)
	{
		HeroData.Hero member = GameData._expeditionData.GetMemberFromCode(_heroNaviScrollList._heroCodeList[index]);
		_heroNaviScrollList._htHorScrollList._uiHeroList[index].CanSelect = member._hp > 0;
	}

	public uint GetSelectedHeroCode()
	{
		return _heroNaviScrollList.GetSelectionHeroCode();
	}

	public void ClearSelection()
	{
		_heroNaviScrollList._htHorScrollList.ClearSelection();
	}
}
