/*
 * Shows a friend's profile and deployed troops in a popup that temporarily replaces a parent page.
 * Init builds the page, its background and the field-mark overlay, leaves them hidden, and
 * registers OnClick and OnGameEvent with the game manager; Uninit removes the handlers and
 * destroys those objects. Activate hides the parent, fills the profile labels from PvPEnemyData
 * and reads the friend's teams from an XML node, starting at the team whose id matches team_ace.
 * RefreshTroop turns the current team node into a TeamData.Team and renders it through
 * TeamDpModelWidget. The arrow buttons step between teams, field-mark clicks show the hero on a
 * grid cell, and the close button calls Deactivate, which brings the parent page back.
 */
using System.Xml;
using UnityEngine;

/// <summary>
/// 친구 정보 팝업
/// </summary>
public class FriendInfoPopup
{
	/// <summary>
	/// Set by Activate and cleared by Deactivate; OnClick and OnGameEvent do nothing while it is
	/// false.
	/// </summary>
	private bool _isActive;
	private GameObject _parentPageGo;
	private GameObject _pageGo;
	private GameObject _pageBgGo;
	private GameObject _fieldmarkRoot;
	private TeamDpModelWidget _dpModelWidget;
	private PvPEnemyData _frData;
	private XmlNode _frTeamNode;
	private XmlNodeList _teamNodeList;
	/// <summary>
	/// Index into _teamNodeList of the team on screen. RefreshTroop asserts it lies in 0..Count-1,
	/// and hides the arrow buttons at either end so stepping cannot leave that range.
	/// </summary>
	private int _curTroopIdx;
	/// <summary>
	/// Team built by RefreshTroop for the current index; field-mark clicks search its _dpHeroList
	/// by grid position.
	/// </summary>
	private TeamData.Team _team;
    
	public void Init(GameObject parentPageGo)
	{
		_parentPageGo = parentPageGo;
		
		// The page and its background are created hidden and are shown only by Activate.
		_pageGo = Util.AddUiPage(22, "UiPage/UI_Friend_info", true, true, true, true);
		_pageGo.SetActive(false);
		_pageBgGo = Util.AddUiPage(20, "UiPage/UI_Friend_info_Bg", true, true, true, true);
		_pageBgGo.SetActive(false);
		
		_fieldmarkRoot = Util.CreateGameObject(ResourcesBundle.Load("UiPage/UI_FieldMark"), null, false);
		Util.RegisterUIButtonMessage(_fieldmarkRoot);		
		_fieldmarkRoot.transform.Find("field_mark").gameObject.SetActive(false);
		_fieldmarkRoot.SetActive(false);

		// The handlers stay registered until Uninit, so clicks and events reach this object even
		// while it is hidden; the IsActive checks make them no-ops then.
		Pj1._gameMgr.RegisterUiBtnOnClickHandler(this, OnClick);
		Pj1._gameMgr.RegisterGameEventHandler(this, OnGameEvent);
	}
    
	public void Uninit()
	{
		Pj1._gameMgr.UnregisterUiBtnOnClickHandler(this);
		Pj1._gameMgr.UnregisterGameEventHandler(this);
		
		Object.Destroy(_fieldmarkRoot);
		_fieldmarkRoot = null;
		Object.Destroy(_pageGo);
		_pageGo = null;
		Object.Destroy(_pageBgGo);
		_pageBgGo = null;
	}
    
	public bool IsActive()
	{
		return _isActive;
	}

	public void Activate(PvPEnemyData frData, XmlNode friendTeamNode)
	{
		_isActive = true;
		_frData = frData;
		
		// The parent page is hidden while the popup is open; Deactivate shows it again.
		_parentPageGo.SetActive(false);
		
		_pageGo.SetActive(true);
		_pageBgGo.SetActive(true);
		_fieldmarkRoot.SetActive(true);
		
		// A new widget is created on each activation and torn down in Deactivate. RefreshTroop
		// needs it to exist before it runs.
		_dpModelWidget = new TeamDpModelWidget();
		_dpModelWidget.Init(_pageGo.transform.FindChild("Anchor/Troop"));
		_dpModelWidget.Activate();
		
		Transform friendInfoTrans = _pageGo.transform.Find("Anchor/FriendInfo");
		// The labels are reset before the XML is read. The troop and hero counts are overwritten
		// below, but the fame and PvP labels are not.
		friendInfoTrans.Find("Sprite_heroes/Label_heroCnt").GetComponent<UILabel>().text = "?명";
		friendInfoTrans.Find("Sprite_troop/Label_troopCnt").GetComponent<UILabel>().text = "";
		friendInfoTrans.Find("Sprite_fame/Label_point").GetComponent<UILabel>().text = "?점";
		friendInfoTrans.Find("Sprite_pvp/Label_win_lose").GetComponent<UILabel>().text = "?승 ?패";
		friendInfoTrans.Find("Sprite_pvp/Label_point").GetComponent<UILabel>().text = "?점";
		
		Transform friendMarkerTrans = _pageGo.transform.Find("Anchor/FriendMarker");
		friendMarkerTrans.Find("Label_lv_name").GetComponent<UILabel>().text = 
			string.Format("Lv.{0} {1}", _frData._level, _frData._sid);
		string relation = StrUtil.GetFriendshipLevelByname(_frData._fsLevel);
		friendMarkerTrans.Find("Label_relationship").GetComponent<UILabel>().text = relation;
		// Fills the friendship bar with the fraction of the way to the next level, e.g. _fsValue
		// 30 and _nextFsValue 120 give 0.25.
		friendMarkerTrans.Find("ProgressBar_relation").GetComponent<UISlider>().value = 
			(float)_frData._fsValue / (float)_frData._nextFsValue;
		
		_frTeamNode = friendTeamNode;
		_teamNodeList = _frTeamNode.SelectNodes("./teams/team");
		
		// Starts on the ace team. With team ids 3, 5, 7 and team_ace id 5, the loop stops at index
		// 1. If no id matches, the index stays -1 and the assert fires.
		_curTroopIdx = -1;
		string teamAceId = _frTeamNode.SelectSingleNode("./teams/team_ace").Attributes["id"].Value;
		for (int i = 0; i < _teamNodeList.Count; ++i)
		{
			if (_teamNodeList[i].Attributes["id"].Value == teamAceId)
			{
				_curTroopIdx = i;
				break;
			}
		}
		Util.Assert(_curTroopIdx != -1, "");
		
		friendInfoTrans.Find("Sprite_troop/Label_troopCnt").GetComponent<UILabel>().text 
			= string.Format("{0}부대", _teamNodeList.Count);

		friendInfoTrans.Find("Sprite_heroes/Label_heroCnt").GetComponent<UILabel>().text = 
			string.Format("{0}명", _frTeamNode.SelectNodes("./heroes/hero").Count);
		
		RefreshTroop();
	}
	
	public void Deactivate()
	{
		_isActive = false;
		_frData = null;
		_frTeamNode = null;
		_teamNodeList = null;		
		_curTroopIdx = 0;
		_team = null;
		
		// The widget is deactivated and then uninitialised before it is dropped; Activate builds a
		// fresh one.
		_dpModelWidget.Deactivate();
		_dpModelWidget.Uninit();
		_dpModelWidget = null;
		
		_fieldmarkRoot.SetActive(false);
		
		_pageGo.SetActive(false);
		_pageBgGo.SetActive(false);

		_parentPageGo.SetActive(true);
	}
	
	/// <summary>
	/// Builds a team from the friend XML. It finds the team node whose id attribute equals teamId
	/// and reads each of its hero entries for id and grid x,y. It then looks up the hero's code
	/// under heroes/hero by the same id. The team node, each hero's attributes and the matching
	/// heroes entry are all required.
	/// </summary>
	public static TeamData.Team MakeTeamFromFriendTeamOutput(XmlNode friendTeamNode, string teamId)
	{
		XmlNode targetTeamNode = friendTeamNode.SelectSingleNode(
			string.Format("./teams/team[@id='{0}']", teamId));
		TeamData.Team team = new TeamData.Team();
		team._id = System.Convert.ToUInt32(targetTeamNode.Attributes["id"].Value);
		// A missing leader_hero_id becomes 0, which RefreshTroop reads as no leader and so hides
		// the leader mark.
		team._leaderHeroId = 
			targetTeamNode.Attributes["leader_hero_id"] != null ? System.Convert.ToUInt32(targetTeamNode.Attributes["leader_hero_id"].Value) : 0;
		
		XmlNodeList teamHeroNodeList = targetTeamNode.SelectNodes("./hero");
		foreach (XmlNode teamHeroNode in teamHeroNodeList)
		{
			TeamData.Team.DpHero dpHero = new TeamData.Team.DpHero();
			dpHero._id = System.Convert.ToUInt32(teamHeroNode.Attributes["id"].Value);
			dpHero._pos._x = System.Convert.ToInt32(teamHeroNode.Attributes["x"].Value);
			dpHero._pos._y = System.Convert.ToInt32(teamHeroNode.Attributes["y"].Value);
			
			string xpath = string.Format("./heroes/hero[@id='{0}']", dpHero._id);
			XmlNode heroNode = friendTeamNode.SelectSingleNode(xpath);
			dpHero._code = System.Convert.ToUInt32(heroNode.Attributes["code"].Value);
			
			team._dpHeroList.Add(dpHero);
		}
		
		return team;
	}
	
	private void RefreshTroop()
	{
		Util.Assert(0 <= _curTroopIdx && _curTroopIdx < _teamNodeList.Count, "");
		// The left arrow is hidden at index 0 and the right arrow at the last index; with a single
		// team, both are hidden.
		_pageGo.transform.Find("Anchor/Troop/Button_troop_left").gameObject.SetActive((_curTroopIdx == 0) ? false : true);
		_pageGo.transform.Find("Anchor/Troop/Button_troop_right").gameObject.SetActive((_curTroopIdx == _teamNodeList.Count - 1) ? false : true);
	
		XmlNode curTroopNode = _teamNodeList[_curTroopIdx];
		
		// The team is rebuilt from the XML on every refresh rather than cached per index.
		_team = MakeTeamFromFriendTeamOutput(_frTeamNode, curTroopNode.Attributes["id"].Value);
		
		_pageGo.transform.Find("Anchor/Troop/TroopTitle/Label_troop_title").GetComponent<UILabel>().text = 
			string.Format("제 {0} 부대", _team._id);
		
		// Renew has to run before GetDpHeroModel, because the leader mark is moved onto the
		// leader's model frame.
		_dpModelWidget.Renew(_team, false);
		
		// 대장 마크 처리
		Transform leaderMarkTrans = _pageGo.transform.Find("Anchor/Troop/LeaderMark");
		
		// 대장이 있으면
		if (_team._leaderHeroId != 0)
		{
			leaderMarkTrans.gameObject.SetActive(true);
			leaderMarkTrans.position = 
				_dpModelWidget.GetDpHeroModel(_team._leaderHeroId)._heroModelFrame.transform.position;
		}
		else
		{
			leaderMarkTrans.gameObject.SetActive(false);
		}
	}
	
	public bool OnGameEvent(Pj1.GameEvent gameEvent, object eventData)
	{
		// Returns false in every case, so no game event is consumed by this popup.
		if (!IsActive() || _pageGo == null || !_pageGo.activeInHierarchy)
			return false;
		
		return false;
	}
	
	public void OnClick(GameObject uiObj)
	{
		if (!IsActive() || _pageGo == null || !_pageGo.activeInHierarchy)
			return;
		
		switch (uiObj.name)
		{
		case "Button_friend_info_close":
			Deactivate();
			break;
            
		case "Button_troop_left":
		case "Button_troop_right":
			if (uiObj.name == "Button_troop_left")
			{
				--_curTroopIdx;
			}
			else if (uiObj.name == "Button_troop_right")
			{
				++_curTroopIdx;
			}
			RefreshTroop();
			break;

		default:
			if (uiObj.name.StartsWith("field_mark_"))
			{
				// The cell is encoded as one digit each for x and y after the prefix:
				// "field_mark_23" gives x=2, y=3.
				int x = System.Convert.ToInt32(uiObj.name.Substring("field_mark_".Length, 1));
				int y 
					= System.Convert.ToInt32(
						uiObj.name.Substring("field_mark_".Length + 1, 1));
          	
				TeamData.Team.DpHero dpHero = null;
				// Takes the first hero at that cell. If there is none, the HeroInfo panel is
				// hidden.
				foreach (TeamData.Team.DpHero hero in _team._dpHeroList)
				{
					if (hero._pos._x == x && hero._pos._y == y)
					{
						dpHero = hero;
						break;
					}
				}
				
				Transform heroInfoTrans = _pageGo.transform.Find("Anchor/Troop/HeroInfo");
				if (dpHero != null)
				{
					string xpath 
						= string.Format("./heroes/hero[@id='{0}']", dpHero._id);
					XmlNode heroNode = _frTeamNode.SelectSingleNode(xpath);
					// The level comes from the friend's heroes entry; the class and name come from
					// the db_hero table keyed by the hero's code.
					string lv = heroNode.Attributes["level"].Value;
					
					heroInfoTrans.gameObject.SetActive(true);
					heroInfoTrans.Find("Label_class").GetComponent<UILabel>().text = StrUtil.GetClassName(TableData.GetInt("db_hero", dpHero._code.ToString(), "class"));
					heroInfoTrans.Find("Label_lv_name").GetComponent<UILabel>().text = 
						string.Format("Lv.{0} {1}", lv, TableData.GetStr("db_hero", dpHero._code.ToString(), "name"));
				}
				else
				{
					heroInfoTrans.gameObject.SetActive(false);
				}
			}
			break;
		}
	}
}
