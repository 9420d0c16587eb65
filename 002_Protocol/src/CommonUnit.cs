/*
 * Shows a team's heroes as buttons inside a tooltip frame and opens a detail tooltip for the hero
 * the player clicks. One Init fills the frame from a remote team_info request, whose XML reply
 * arrives through OnGameEvent. The other Init fills it at once from a local team and its XML node,
 * and marks the view as wanted info. Both paths key _heroInfoDic by the hero button GameObject,
 * and OnClick and HeroInfoView look heroes up by that button. _selectedBtn and _selectedTooltip
 * track the open detail tooltip, and HeroInfoHandler clears them when it closes; Uninit
 * unregisters both handlers and destroys the frame and tooltip objects.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;

public class CommonUnit {
	public delegate void OpenOnTooltip(GameObject tooltipGo);
	public delegate void CloseOnTooltip();
	
	/// <summary>
	/// OnClick invokes this callback when Bn_Tooltip_Close is pressed; the team-based Init never
	/// assigns it, so there it stays null.
	/// </summary>
	public CloseOnTooltip _closeOnTooltip;
	public OpenOnTooltip _openOnTooltip;

    private string _targetId = string.Empty;
    private bool _isActive = false;
	private bool _isReverse = false;
	private bool _isCompare = false;
	/// <summary>
	/// Only SetMonsterUnitInfo sets this. It chooses the wanted-info detail frame, built from
	/// Hero.code, level and finalStatsBonus, instead of the XML hero frame.
	/// </summary>
	private bool _wantedInfo = false;
    private CommonTooltip _tooltip = null;
	private GameObject _tooltipGo = null;
    private GameObject _unitInfoGo = null;
    /// <summary>
    /// Maps each filled hero button to its data; adding two heroes for the same button throws,
    /// since Dictionary.Add rejects duplicate keys.
    /// </summary>
    private Dictionary<GameObject, Hero> _heroInfoDic = new Dictionary<GameObject, Hero>();
	/// <summary>
	/// The highlighted button and the detail tooltip opened for it; both are null while nothing is
	/// selected.
	/// </summary>
	private GameObject _selectedBtn = null;
	private CommonTooltip _selectedTooltip = null;
	/// <summary>
	/// Passed on to SetFrameHeroInfo, so it affects only the XML hero frame.
	/// </summary>
	private bool _tooltipRemoveWhen_Bn_Hero_clicked = true;
	
	/// <summary>
	/// Per-button hero data. The remote path fills heroInfo, leader and heroItemList; the local
	/// path fills code, level and leader, and also heroInfo and finalStatsBonus when its XML node
	/// is found.
	/// </summary>
	private class Hero
	{
		public uint code;
		public int level;
		public bool leader;
		public Dictionary<string, int> finalStatsBonus = new Dictionary<string, int>();
		public XmlNode heroInfo;
		public List<XmlNode> heroItemList = new List<XmlNode>();
	}

	/// <summary>
	/// Remote variant: a null name or level falls back to the current user's sid or level, e.g. a
	/// null level with user level 12 gives "Lv12 &lt;name&gt;". The frame stays inactive until the
	/// reply event arrives, because Active is not called here.
	/// </summary>
	public void Init(CommonTooltip tooltip, OpenOnTooltip openOnTooltip, CloseOnTooltip closeOnTooltip, string targetId, string name, string level, bool isReverse = false, bool isCompare = false, bool tooltipRemoveWhen_Bn_Hero_clicked = true)
	{
		_tooltip = tooltip;
		_tooltipGo = tooltip.GetTooltipGo();
		_openOnTooltip = openOnTooltip;
		_closeOnTooltip = closeOnTooltip;
		_targetId = targetId;
		_unitInfoGo = CommonUi.SetFrame(_tooltipGo, CommonUi._iFrameUnitInfoGo);
		_isReverse = isReverse;
		_isCompare = isCompare;
		_tooltipRemoveWhen_Bn_Hero_clicked = tooltipRemoveWhen_Bn_Hero_clicked;
		
        _heroInfoDic = new Dictionary<GameObject, Hero>();
		string levelText = level != null ? level : GameData._userData._level.ToString();
		string textName = name != null ? name : GameData._userData._userSid;
		string text = string.Format("Lv{0} {1}", levelText, textName);
		_unitInfoGo.transform.Find("Label_Name").GetComponent<UILabel>().text = text;
		
		// The reply comes back as PvpTeamInfoOutput and is consumed in OnGameEvent.
		RequestUnitInfo();
		
        Pj1._gameMgr.RegisterUiBtnOnClickHandler(this, OnClick);
        Pj1._gameMgr.RegisterGameEventHandler(this, OnGameEvent);
    }
	
	/// <summary>
	/// Local variant: the title uses the leader hero's level and table name, and the frame is
	/// activated at once because all its data is already at hand.
	/// </summary>
	public void Init(CommonTooltip tooltip, TeamData.Team team, XmlNode teamNode, bool isReverse = false, bool isCompare = false, bool tooltipRemoveWhen_Bn_Hero_clicked = true)
	{
		_tooltip = tooltip;
		_tooltipGo = tooltip.GetTooltipGo();
		_unitInfoGo = CommonUi.SetFrame(_tooltipGo, CommonUi._iFrameUnitInfoGo);
		_isReverse = isReverse;
		_isCompare = isCompare;
		_tooltipRemoveWhen_Bn_Hero_clicked = tooltipRemoveWhen_Bn_Hero_clicked;
		
		TeamData.Team.DpHero dpHero = team.GetDpHero(team._leaderHeroId);
		string heroName = TableData.GetStr("db_hero", dpHero._code.ToString(), "name");
		string text = string.Format("Lv{0} {1}", dpHero._level, heroName);
		_unitInfoGo.transform.Find("Label_Name").GetComponent<UILabel>().text = text;
		
		SetMonsterUnitInfo(team, teamNode);
		
		Active();
		
        Pj1._gameMgr.RegisterUiBtnOnClickHandler(this, OnClick);
        Pj1._gameMgr.RegisterGameEventHandler(this, OnGameEvent);
    }
	
    /// <summary>
    /// Destroys the tooltip GameObject as well as the frame, so the CommonTooltip passed to Init
    /// cannot be used afterwards.
    /// </summary>
    public void Uninit()
    {
        _isActive = false;
			
        Pj1._gameMgr.UnregisterUiBtnOnClickHandler(this);
        Pj1._gameMgr.UnregisterGameEventHandler(this);
		
		_openOnTooltip = null;
		_closeOnTooltip = null;
		
        _heroInfoDic.Clear();
        _heroInfoDic = null;
		_selectedBtn = null;
		_selectedTooltip = null;
        
        UnityEngine.Object.Destroy(_unitInfoGo);
        _unitInfoGo = null;
		UnityEngine.Object.Destroy(_tooltipGo);
		_tooltipGo = null;
		_tooltip = null;
    }
	
    public bool IsActive()
    {
        return _isActive;
    }
	
    public void Active()
    {			
        _isActive = true;
		
		// Fills the unit label from a text-table format string with the argument 1.
		_unitInfoGo.transform.Find("Label_Unit").GetComponent<UILabel>().text = string.Format(TableData.GetStr("db_text_ui", "text_filter_team", "text"), 1);
        _unitInfoGo.SetActive(true);
    }
	
    public void Deactive()
    {
        _isActive = false;
		
		// Forgets the selection without closing any detail tooltip that may still be open.
		_selectedBtn = null;
		_selectedTooltip = null;
        
        _unitInfoGo.SetActive(false);
    }
	
	/// <summary>
	/// Handles the team_info reply only while inactive, that is before Active has run; once active
	/// it returns false and leaves the event to other handlers. Returns true when the reply was
	/// consumed.
	/// </summary>
	public bool OnGameEvent(Pj1.GameEvent gameEvent, object eventData)
	{
		if (IsActive())
		{
            return false;
		}
		
		switch (gameEvent)
		{			
			case Pj1.GameEvent.PvpTeamInfoOutput:
				// Order matters: the dictionary must be filled before UnitView draws from it, and
				// Active comes last so that later replies are ignored.
				RecieveUnitInfo(eventData as XmlDocument);
				UnitView();
				
				Active();
				return true;
			default:
				break;
		}
		
        return false;
	}
	
    public void OnClick(GameObject uiObj)
    {
		if (!IsActive())
            return;
		
		// 몬스터의 팀처럼 유닛 선택 여부 없이 바로 정보창(영웅, 아이템 등)을 보여야 할 때 처리를 위해
		// 선택된 버튼이 없으면 모두 포커스 해제
		if (_selectedBtn == null)
		{
			for (var itor = _heroInfoDic.GetEnumerator(); itor.MoveNext(); )
			{
				var key = itor.Current.Key;
				
				if ((key.transform.Find("Sprite_box_select") != null))
					key.transform.Find("Sprite_box_select").gameObject.SetActive(false);
			}
		}

        switch (uiObj.name)
        {
			case "Bn_Tooltip_Close":
				if (_closeOnTooltip != null)
					_closeOnTooltip();
				break;
			
            default:
				// Only buttons registered in _heroInfoDic open details, and clicking the already
				// selected button does nothing, so its tooltip is not opened twice.
				if (_heroInfoDic.ContainsKey(uiObj))
				{
					if (_selectedBtn != uiObj)
						HeroInfoView(uiObj);
				}
				else
				{
					// nothing
				}
				break;
        }
    }
	
	/// <summary>
	/// Builds the buttons from team._dpHeroList, casting each element to ExpeditionEnemy in the
	/// foreach. Button names come from each hero's position shifted left by 4 on x, e.g. _pos (5,1)
	/// maps to Bn_Hero_1_1. The XML hero node and bonus dictionary are attached only when teamNode
	/// has a hero with a matching id; otherwise finalStatsBonus stays an empty dictionary.
	/// </summary>
	public void SetMonsterUnitInfo(TeamData.Team team, XmlNode teamNode)
	{	
		_wantedInfo = true;
		
		foreach (ExpeditionEnemy dpHero in team._dpHeroList)
		{			
			string objName = string.Format("Bn_Hero_{0}_{1}", dpHero._pos._x-4, dpHero._pos._y);
			GameObject heroGo = _unitInfoGo.transform.Find(objName).gameObject;
			
			string levelText = string.Format("Lv{0}", dpHero._level);
			string portraitStr = string.Format("thumb{0:000}", Util.GetHeroPersonCode(dpHero._code));
			
			string key = TableData.MakeKey(dpHero._code.ToString());
			int heroClass = TableData.GetInt("db_hero", key, "class");
			string classSpriteName = Util.GetHeroClassSpriteName(heroClass);
			string gradeSpriteName = Util.GetHeroGradeSpriteName(dpHero._code.ToString());
			string gradeBgSpriteName = Util.GetHeroGradeBgSpriteName(dpHero._code.ToString());
			
			Util.SetHeroThumb(heroGo.transform.FindChild("Info/Sprite_Thumb").GetComponent<UITexture>(), portraitStr, UIDrawCall.Clipping.AlphaClip);
			heroGo.transform.FindChild("Info/Sprite_Class").GetComponent<UISprite>().spriteName = classSpriteName;
			heroGo.transform.FindChild("Info/Sprite_Grade").GetComponent<UISprite>().spriteName = gradeSpriteName;
			heroGo.transform.FindChild("Info/Sprite_Grade_Bg").GetComponent<UISprite>().spriteName = gradeBgSpriteName;
			heroGo.transform.FindChild("Info/Label_Level").GetComponent<UILabel>().text = levelText;
			
			bool leader = (dpHero._id == team._leaderHeroId);
			heroGo.transform.FindChild("Info/Sprite_Leader").gameObject.SetActive(leader);
			
			// Mirrors the portrait with a 180 degree turn around Y; UnitView mirrors with a
			// negative x scale instead.
			if (_isReverse)
			    heroGo.transform.Find("Info/Sprite_Thumb").localEulerAngles = new Vector3(0f, 180f, 0f);
			
			heroGo.SetActive(true);
			heroGo.transform.Find("Info").gameObject.SetActive(true);
			
			Hero info = new Hero();
			info.code = dpHero._code;
			info.level = dpHero._level;
			info.leader = leader;
			
			if (teamNode != null)
			{
				XmlNodeList teamHeroInfoNodeList = teamNode.SelectNodes("hero");
				foreach (XmlNode node in teamHeroInfoNodeList)
				{
					string heroId = node.Attributes["id"].Value;
					if (dpHero._id.ToString() == heroId)
					{
						info.heroInfo = node;
						info.finalStatsBonus = dpHero.GetBonusDic();
						break;
					}
				}
			}
			_heroInfoDic.Add(heroGo, info);
		}
	}
	
	private void RequestUnitInfo()
	{
		Pj1.RequestWww("team_info", Protocol.PvpTeamInfo.MakeInput(_targetId), true);
	}
	
    /// <summary>
    /// Walks every teams/team/hero node and joins it by id with herolist/hero for stats, and by
    /// hero_id with item_hero/item for equipment. With _isReverse set, the column is mirrored as 2
    /// - x, so x 0 goes to Bn_Hero_2_y and 1 stays 1. Leader is true when the id equals
    /// leader_hero_id on the first teams/team node.
    /// </summary>
    private void RecieveUnitInfo(XmlDocument outputDoc)
    {
        XmlNode propertyNode = outputDoc.DocumentElement;
        XmlNode teamNode = propertyNode.SelectSingleNode("teams/team");
        XmlNodeList teamHeroInfoNodeList = propertyNode.SelectNodes("teams/team/hero");
        XmlNodeList heroInfoNodeList = propertyNode.SelectNodes("herolist/hero");
        XmlNodeList heroItemNodeList = propertyNode.SelectNodes("item_hero/item");
		
        foreach (XmlNode node in teamHeroInfoNodeList)
        {
            string heroId = node.Attributes["id"].Value;
            int x = Convert.ToInt32(node.Attributes["x"].Value);
            int y = Convert.ToInt32(node.Attributes["y"].Value);
			
			if (_isReverse)
			{
				x = 2 - x;
			}
			
			string objName = string.Format("Bn_Hero_{0}_{1}", x, y);
			
            Hero heroInfo = new Hero();
			
			foreach (XmlNode heroInfoNode in heroInfoNodeList)
			{
				if (heroId == heroInfoNode.Attributes["id"].Value)
				{					
					heroInfo.heroInfo = heroInfoNode;
					break;
				}
			}
			foreach (XmlNode heroItemNode in heroItemNodeList)
			{
				if (heroId == heroItemNode.Attributes["hero_id"].Value)
				{
					heroInfo.heroItemList.Add(heroItemNode);
				}
			}
            heroInfo.leader = (heroId == teamNode.Attributes["leader_hero_id"].Value);
			
            GameObject heroGo = _unitInfoGo.transform.Find(objName).gameObject;
			_heroInfoDic.Add(heroGo, heroInfo);
        }
    }	

    /// <summary>
    /// Draws every registered hero from the code and level attributes of its herolist XML node and
    /// from the hero tables; it expects heroInfo to be set for each entry.
    /// </summary>
    private void UnitView()
    {
        foreach (var info in _heroInfoDic)
        {
			GameObject heroGo = info.Key;

			string code = info.Value.heroInfo.Attributes["code"].Value;
            string levelText = string.Format("Lv{0}", info.Value.heroInfo.Attributes["level"].Value);
			string portraitStr = string.Format("thumb{0}", Util.GetThreeFiguresHeroPersonCodeStr(code));
				
			string key = TableData.MakeKey(code);
			int heroClass = TableData.GetInt("db_hero", key, "class");
			string classSpriteName = Util.GetHeroClassSpriteName(heroClass);
			string gradeSpriteName = Util.GetHeroGradeSpriteName(code);
			string gradeBgSpriteName = Util.GetHeroGradeBgSpriteName(code);
			
			Util.SetHeroThumb(heroGo.transform.FindChild("Info/Sprite_Thumb").GetComponent<UITexture>(), portraitStr, UIDrawCall.Clipping.AlphaClip);
			heroGo.transform.FindChild("Info/Sprite_Class").GetComponent<UISprite>().spriteName = classSpriteName;
			heroGo.transform.FindChild("Info/Sprite_Grade").GetComponent<UISprite>().spriteName = gradeSpriteName;
			heroGo.transform.FindChild("Info/Sprite_Grade_Bg").GetComponent<UISprite>().spriteName = gradeBgSpriteName;
			heroGo.transform.FindChild("Info/Label_Level").GetComponent<UILabel>().text = levelText;
			heroGo.transform.FindChild("Info/Sprite_Leader").gameObject.SetActive(info.Value.leader);
			
			if (_isReverse)
			    heroGo.transform.Find("Info/Sprite_Thumb").localScale = new Vector3(-1f, 1f, 1f);
			
			heroGo.SetActive(true);
			heroGo.transform.Find("Info").gameObject.SetActive(true);
		}
    }
	
    /// <summary>
    /// Highlights the clicked button, then places a new detail tooltip. In compare mode it opens at
    /// the current tooltip's position. Otherwise a centred tooltip moves left and the detail goes
    /// right, and a tooltip already on one side gets the detail on the other side.
    /// </summary>
    private void HeroInfoView(GameObject key)
    {
		if (_selectedBtn != null)
			_selectedBtn.transform.Find("Sprite_box_select").gameObject.SetActive(false);
		if (key.transform.Find("Sprite_box_select") != null)
			key.transform.Find("Sprite_box_select").gameObject.SetActive(true);
		
		_selectedBtn = key;
		
		Hero info = _heroInfoDic[key];
		
		Vector3 toolTipPos = new Vector3();
		if (_isCompare)
		{
			toolTipPos = _tooltipGo.transform.localPosition;
		}
		else
		{
			if (_tooltipGo.transform.localPosition == CommonUi._tooltipCenterPos)
			{
				toolTipPos = CommonUi._tooltipRightPos;
				_tooltipGo.transform.localPosition = CommonUi._tooltipLeftPos;
			}
			else
			{
				toolTipPos = (_tooltipGo.transform.localPosition == CommonUi._tooltipLeftPos) ? CommonUi._tooltipRightPos : CommonUi._tooltipLeftPos;
			}
		}
		
		// Wanted info builds a HeroData.Hero from code, level and bonus rates; otherwise the
		// stored XML node and item list are shown.
		if (_wantedInfo)
		{
			HeroData.Hero hero = new HeroData.Hero();
			hero._code = info.code;
			hero._level = info.level;
			hero.SetFinalStatsBonusRate(info.finalStatsBonus);
			
			CommonTooltip tooltip = new CommonTooltip();
			tooltip.Init(_tooltipGo.transform.parent.gameObject, toolTipPos, false, false);
			tooltip._onCloseHandler = HeroInfoHandler;
			tooltip.SetFrameWantedInfo(new CommonWantedInfo(), hero, true, true);
			
			_selectedTooltip = tooltip;
		}
		else
		{
			CommonTooltip tooltip = new CommonTooltip();
			tooltip.Init(_tooltipGo.transform.parent.gameObject, toolTipPos, _tooltip._useOppositeSideAdditionalView);
			tooltip._onCloseHandler = HeroInfoHandler;
			tooltip.SetFrameHeroInfo(new CommonHeroInfo(), info.heroInfo, info.heroItemList, _tooltipRemoveWhen_Bn_Hero_clicked);
			
			_selectedTooltip = tooltip;
		}
    }
	
	/// <summary>
	/// Close handler of the detail tooltip: the highlight is removed only when the closing tooltip
	/// is the current one, but both selection fields are cleared in every case.
	/// </summary>
	private void HeroInfoHandler(CommonTooltip tooltip)
	{
		if (_selectedBtn != null && _selectedTooltip == tooltip)
		{
			_selectedBtn.transform.Find("Sprite_box_select").gameObject.SetActive(false);
		}
		
		tooltip._onCloseHandler = null;
		
		_selectedBtn = null;
		_selectedTooltip = null;
	}
}
