/*
 * Drives the hero navigator's filter control. SetData labels each list button from the filter data
 * and selects the starting filter. OnClick either toggles the list open, or, for a
 * "Bn_Filter_<id>" button under this object, sets that filter, closes the list and passes the id
 * to the handler. The id strings are FilterList values written as numbers.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The navigator's filter: "Bn_Filter" opens the list of "Bn_Filter_&lt;id&gt;" buttons, picking one
/// sets the filter and reports it.
/// </summary>
public class HeroNaviFilterPopup
{
	public enum FilterList
	{
		/// <summary>
		/// Team1 to Team5 are 1 to 5, and Knight to Support are 6 to 9; these are the numbers after
		/// "Bn_Filter_" in the button names.
		/// </summary>
		All = 0,
		Team1, Team2, Team3, Team4, Team5,
		Knight, Archer, Sorcerer, Support,
	}

	GameObject _go;
	GameObject _listGo;
	int _filterId;
	List<HeroNaviFilterList.FilterData> _dataList = new List<HeroNaviFilterList.FilterData>();
	HeroNaviFilterList.FilterChangeHandler _filterChangeHandler;

	public void Init(GameObject go)
	{
		_go = go;
		_listGo = _go.transform.Find("List").gameObject;
		_listGo.SetActive(false);
	}

	public void Uninit()
	{
		_dataList.Clear();
		_filterChangeHandler = null;
		_go = null;
		_listGo = null;
	}

	public void SetData(List<HeroNaviFilterList.FilterData> dataList, string filterId, HeroNaviFilterList.FilterChangeHandler handler)
	{
		_dataList = dataList;
		_filterChangeHandler = handler;
		foreach (HeroNaviFilterList.FilterData data in dataList)
			_listGo.transform.Find(string.Format("Bn_Filter_{0}/Label", data._id)).GetComponent<UILabel>().text = data._name;
		SetFilter((FilterList)System.Convert.ToInt32(filterId));
	}

	public void SetFilter(FilterList filter)
	{
		_filterId = (int)filter;
		HeroNaviFilterList.FilterData data = _dataList.Find(d => d._id == _filterId.ToString());
		// An id missing from the data list leaves the label empty instead of failing.
		_go.transform.Find("Label_Filter").GetComponent<UILabel>().text = data != null ? data._name : string.Empty;
	}

	public int GetFilterId()
	{
		return _filterId;
	}

	public void Close()
	{
		_listGo.SetActive(false);
	}

	public bool OnClick(GameObject uiObj)
	{
		if (uiObj.name == "Bn_Filter")
		{
			_listGo.SetActive(!_listGo.activeSelf);
			return true;
		}
		// Returning false means the click was not meant for this popup.
		if (!uiObj.name.StartsWith("Bn_Filter_") || !uiObj.transform.IsChildOf(_go.transform))
			return false;

		string id = uiObj.name.Substring("Bn_Filter_".Length);
		SetFilter((FilterList)System.Convert.ToInt32(id));
		Close();
		if (_filterChangeHandler != null)
			_filterChangeHandler(id);
		return true;
	}
}
