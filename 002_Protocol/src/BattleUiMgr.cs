/*
 * Owns the battle hero UI page and one header object per hero, each cloned from the template
 * "Anchor/Header" inside that page. The page is created either by Init or on the first read of
 * _pageGo, and the template is then hidden. CreateHeroHeader stores each clone under a
 * caller-supplied key, and Uninit clears the headers before destroying the page.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleUiMgr
{
	public const string kHeaderUiNamePrefix = "Header_";

	private bool _init;
	private GameObject _mainPage;
	private Dictionary<object, GameObject> _heroHeaderUiDict = new Dictionary<object, GameObject>();
	
	/// <summary>
	/// Lazily creates the page on first access, so CreateHeroHeader works even if Init was never
	/// called.
	/// </summary>
	public GameObject _pageGo { get { if(_mainPage == null){Init();} return _mainPage; } }

	public void Init()
	{
		_mainPage = Util.AddUiPage("UiPage/UI_BattleHero", true, true, true, true);
		_mainPage.SetActive(true);
		// The template stays hidden and serves only as the source copied for each hero header.
		_mainPage.transform.Find("Anchor/Header").gameObject.SetActive(false);
	}

	public void Uninit()
	{
		Clear();

		GameObject.Destroy(_mainPage);
	}

	public void Clear()
	{
		Util.Assert(_heroHeaderUiDict.Count == 0, string.Empty);

		foreach(GameObject heroHeaderGo in _heroHeaderUiDict.Values)
		{
			GameObject.Destroy(heroHeaderGo);
		}

		_heroHeaderUiDict.Clear();
	}

	public void CreateHeroHeader(object key, uint heroIid)
	{
		Transform pageTrans = _pageGo.transform;

		var anchorGo = pageTrans.Find("Anchor").gameObject;
		var headerGo = Util.AddUiObj(anchorGo, pageTrans.Find("Anchor/Header").gameObject, true);

		// The clone is named with the prefix plus the hero iid, so hero 12 gives "Header_12".
		headerGo.name = string.Format("{0}{1}", kHeaderUiNamePrefix, heroIid);
		// Dictionary.Add throws on a duplicate key, so a key can hold only one header at a time.
		_heroHeaderUiDict.Add(key, headerGo);
	}

	public void RemoveHeroHeader(object key)
	{
		// An unknown key throws KeyNotFoundException here, before anything is removed.
		GameObject.Destroy(_heroHeaderUiDict[key]);
		_heroHeaderUiDict.Remove(key);
	}

	public GameObject GetHeroHeader(object key)
	{
		return _heroHeaderUiDict[key];
	}
}
