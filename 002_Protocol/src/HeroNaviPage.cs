using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hero navigator shown under hero pages: a filter and a scrolling list of the filtered
/// heroes; picking a hero calls the selection callback with its index.
/// </summary>
public class HeroNaviPage
{
	public delegate int SortHandler(HeroData.Hero h1, HeroData.Hero h2);

	public GameObject _pageGo;
	public HeroNaviScrollList _heroNaviScrollList;
	public HeroNaviFilterPopup _heroNaviFilterPopup;

	const int kTeamFilterCount = 5;
	bool _isActive;

	public void Init(HtHorScrollList.ItemSelectionCb selectionCb, UiUtil.LayerName layer)
	{
		_pageGo = Util.AddUiPage((int)layer, "UiPage/UI_HeroNavi");

		// Room for one thumbnail of every hero kind.
		_heroNaviScrollList = new HeroNaviScrollList();
		_heroNaviScrollList.Init(_pageGo.transform.Find("Anchor/ScrollView").gameObject, _pageGo.transform.Find("Anchor/HeroCell").gameObject,
		                         selectionCb, TableData.GetTable("db_hero")._rows.Count);
		_heroNaviFilterPopup = new HeroNaviFilterPopup();
		_heroNaviFilterPopup.Init(_pageGo.transform.Find("Anchor/Filter").gameObject);

		_pageGo.SetActive(false);
		Pj1._gameMgr.RegisterUiBtnOnClickHandler(this, OnClick);
	}

	public void Uninit()
	{
		Pj1._gameMgr.UnregisterUiBtnOnClickHandler(this);
		_heroNaviScrollList.Uninit();
		_heroNaviScrollList = null;
		_heroNaviFilterPopup.Uninit();
		_heroNaviFilterPopup = null;
		Object.Destroy(_pageGo);
		_pageGo = null;
	}

	/// <summary>
	/// With applyFilter the filter handler is called at once to fill the list.
	/// </summary>
	public void Activate(List<HeroNaviFilterList.FilterData> filterDataList, string filterId, HeroNaviFilterList.FilterChangeHandler filterChangeHandler, bool applyFilter)
	{
		_isActive = true;
		_pageGo.SetActive(true);
		_heroNaviFilterPopup.SetData(filterDataList, filterId, filterChangeHandler);
		if (applyFilter)
			filterChangeHandler(filterId);
	}

	public void Deactivate()
	{
		_isActive = false;
		_heroNaviFilterPopup.Close();
		_pageGo.SetActive(false);
	}

	public void Update()
	{
		if (_isActive)
			_heroNaviScrollList.Update();
	}

	void OnClick(GameObject uiObj)
	{
		if (_isActive)
			_heroNaviFilterPopup.OnClick(uiObj);
	}

	public string GetCurFilterId()
	{
		return _heroNaviFilterPopup.GetFilterId().ToString();
	}

	public uint GetSelectionHeroCode()
	{
		return _heroNaviScrollList.GetSelectionHeroCode();
	}

	/// <summary>
	/// With sort, heroCodeList itself is sorted by sortHandler first, so the caller's list keeps
	/// the order of the shown one.
	/// </summary>
	public void ResetHeroList(List<uint> heroCodeList, bool sort = false, SortHandler sortHandler = null)
	{
		if (sort && sortHandler != null)
		{
			heroCodeList.Sort((c1, c2) => sortHandler(GameData._heroData.GetHeroDataFromCode(c1), GameData._heroData.GetHeroDataFromCode(c2)));
		}
		_heroNaviScrollList.SetHeroList(heroCodeList);
	}

	public void RemoveHero(uint heroCode)
	{
		_heroNaviScrollList.RemoveHero(heroCode);
	}

	/// <summary>
	/// All heroes, the heroes of each team, and the heroes of each class.
	/// </summary>
	public static List<HeroNaviFilterList.FilterData> GetFilterDataList()
	{
		List<HeroNaviFilterList.FilterData> list = new List<HeroNaviFilterList.FilterData>();
		AddFilterData(list, HeroNaviFilterPopup.FilterList.All, TableData.GetStr("db_text_ui", "text_filter_all", "text"));
		for (int i = 0; i < kTeamFilterCount; ++i)
			AddFilterData(list, HeroNaviFilterPopup.FilterList.Team1 + i, string.Format(TableData.GetStr("db_text_ui", "text_filter_team", "text"), i + 1));
		for (int i = 0; i < 4; ++i)
			AddFilterData(list, HeroNaviFilterPopup.FilterList.Knight + i, Util.GetHeroClassName(i + 1));
		return list;
	}

	static void AddFilterData(List<HeroNaviFilterList.FilterData> list, HeroNaviFilterPopup.FilterList id, string name)
	{
		HeroNaviFilterList.FilterData data = new HeroNaviFilterList.FilterData();
		data._id = ((int)id).ToString();
		data._name = name;
		list.Add(data);
	}

	/// <summary>
	/// Codes of the heroes the filter lets through, best grade first, then highest level.
	/// </summary>
	public static List<uint> GetFilteringHeroCodeList(string filterId)
	{
		HeroNaviFilterPopup.FilterList filter = (HeroNaviFilterPopup.FilterList)System.Convert.ToInt32(filterId);
		List<HeroData.Hero> heroes = new List<HeroData.Hero>(GameData._heroData._regularHeroDataList);
		heroes.AddRange(GameData._heroData._irregularHeroDataList);
		heroes.Sort((h1, h2) =>
		{
			int grade1 = Util.GetHeroGrade((int)h1._code), grade2 = Util.GetHeroGrade((int)h2._code);
			return grade1 != grade2 ? grade2.CompareTo(grade1) : h2._level.CompareTo(h1._level);
		});

		List<uint> teamCodes = null;
		if (filter >= HeroNaviFilterPopup.FilterList.Team1 && filter <= HeroNaviFilterPopup.FilterList.Team5)
			teamCodes = GetTeamHeroCodeList(filter - HeroNaviFilterPopup.FilterList.Team1);

		List<uint> codes = new List<uint>();
		foreach (HeroData.Hero hero in heroes)
		{
			if (filter == HeroNaviFilterPopup.FilterList.All
				|| (teamCodes != null && teamCodes.Contains(hero._code))
				|| (filter >= HeroNaviFilterPopup.FilterList.Knight && hero._classType == filter - HeroNaviFilterPopup.FilterList.Knight + 1))
				codes.Add(hero._code);
		}
		return codes;
	}

	/// <summary>
	/// Codes of the heroes placed in the team of that index, or in any team with -1.
	/// </summary>
	public static List<uint> GetTeamHeroCodeList(int teamIndex = -1)
	{
		List<uint> codes = new List<uint>();
		List<TeamData.Team> teams = GameData._teamData._teamList;
		for (int i = 0; i < teams.Count; ++i)
		{
			if (teamIndex != -1 && i != teamIndex)
				continue;
			foreach (TeamData.Team.DpHero dpHero in teams[i]._dpHeroList)
			{
				if (!codes.Contains(dpHero._code))
					codes.Add(dpHero._code);
			}
		}
		return codes;
	}
}
