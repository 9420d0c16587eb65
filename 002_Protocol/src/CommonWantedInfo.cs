/*
 * Fills a wanted-info frame inside a tooltip with one hero's portrait, class, grade, final stats
 * and skill buttons, and shows skill details when a skill button is clicked. Init runs
 * HeroInfoView before SkillView, because HeroInfoView stores the hero and fills its
 * _skillDataList, which SkillView then lays out. OnClick resets the skill panel on every click,
 * then shows the matching skill for Bn_Skill_1 to Bn_Skill_4. Uninit unregisters the click handler
 * and destroys both the frame and the tooltip GameObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CommonWantedInfo
{
	private string heroCode = string.Empty;
    private bool _isActive = false;
	private bool _reverse = false;
	private CommonTooltip _tooltip = null;
	private GameObject _tooltipGo = null;
    private GameObject _wantedInfoGo = null;
	private HeroData.Hero _hero = null;

    public void Init(CommonTooltip tooltip, HeroData.Hero hero, bool reverse = false)
    {
		_tooltip = tooltip;
		_tooltipGo = tooltip.GetTooltipGo();
		_wantedInfoGo = CommonUi.SetFrame(_tooltipGo, CommonUi._iFrameWantedInfoGo);
		
		_reverse = reverse;
		
		// Puts the SkillInfo panel one layer above the frame's own layer.
		NGUITools.SetLayer(_wantedInfoGo.transform.Find("SkillInfo").gameObject, _wantedInfoGo.layer + 1);
		
		HeroInfoView(hero);
		SkillView();
		
		Active();
		
		Pj1._gameMgr.RegisterUiBtnOnClickHandler(this, OnClick);
    }

    public void Uninit()
    {
        Pj1._gameMgr.UnregisterUiBtnOnClickHandler(this);
		
		_hero = null;
		
        UnityEngine.Object.Destroy(_wantedInfoGo);
        _wantedInfoGo = null;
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
        _wantedInfoGo.SetActive(true);
    }

    public void Deactive()
    {
        _isActive = false;
        _wantedInfoGo.SetActive(false);
    }
	
    public void OnClick(GameObject uiObj)
    {
        if (!IsActive())
            return;
		
		// Runs on every click with skill code 0, clearing the panel before any new skill is shown.
		ShowSkillInfo();
		
        switch (uiObj.name)
        {
			case "Sprite_SkillInfo_Bg":
				ShowSkillInfo();
				break;
			
			case "Bn_Skill_1":
			case "Bn_Skill_2":
			case "Bn_Skill_3":
			case "Bn_Skill_4":
				{
					// Reads the trailing digit of the button name and turns it into a 0-based
					// index, e.g. Bn_Skill_3 gives 3, then 2 after the pre-decrement.
					int index = Convert.ToInt32(uiObj.name[uiObj.name.Length - 1].ToString());
					SkillInfoView(--index);
				}
				break;
			
            default:
				break;
        }
    }
	
    /// <summary>
    /// Some hero person codes get a fixed skill list appended through SetBossSkill; every other
    /// hero fills its skills with SetSkillData.
    /// </summary>
    private void HeroInfoView(HeroData.Hero hero)
    {
		_hero = hero;
		heroCode = hero._code.ToString();
		
		FinalStatsView(hero);
		
		uint personCode = Util.GetHeroPersonCode(hero._code);
		if (personCode == 532)
		{
			SetBossSkill(new uint[2]{200132, 200133});
		}
		else if (personCode == 533)
		{
			SetBossSkill(new uint[3]{200134, 200135, 200136});
		}
		else if (personCode == 534)
		{
			SetBossSkill(new uint[2]{200137, 200138});
		}
		else if (personCode == 545)
		{
			SetBossSkill(new uint[2]{200141, 200142});
		}
		else
		{
			hero.SetSkillData();
		}
    }
	
	/// <summary>
	/// Appends to _hero._skillDataList, so HeroInfoView must set _hero first; each entry takes its
	/// id and its type from db_skill.
	/// </summary>
	private void SetBossSkill(uint[] skillCode)
	{
		for (int i = 0; i < skillCode.Length; ++i)
		{
			SkillData skillData = new SkillData();
			skillData._id = skillCode[i];
			skillData._type = TableData.GetStr("db_skill", skillCode[i].ToString(), "type");
			_hero._skillDataList.Add(skillData);
		}
	}
	
	private void FinalStatsView(HeroData.Hero hero)
	{
		string key = TableData.MakeKey(hero._code.ToString());
		int heroClass = TableData.GetInt("db_hero", key, "class");
		string classSpriteName = Util.GetHeroClassSpriteName(heroClass);
		string gradeSpriteName = Util.GetHeroGradeSpriteName(hero._code.ToString());
		string name = TableData.GetStr("db_hero", key, "name");
		string text = string.Format("Lv. {0} {1}", hero._level, name);
		
		string portraitStr = string.Format("thumb{0:000}", Util.GetHeroPersonCode(hero._code));
		Util.SetHeroThumb(_wantedInfoGo.transform.Find("Sprite_Thumb").GetComponent<UITexture>(), portraitStr, UIDrawCall.Clipping.AlphaClip);
		
		if (_reverse)
		    _wantedInfoGo.transform.Find("Sprite_Thumb").localEulerAngles = new Vector3(0f, 180f, 0f);
		
		_wantedInfoGo.transform.Find("Sprite_Class").GetComponent<UISprite>().spriteName = classSpriteName;
		_wantedInfoGo.transform.Find("Sprite_Grade").GetComponent<UISprite>().spriteName = gradeSpriteName;
		_wantedInfoGo.transform.Find("Label_Name").GetComponent<UILabel>().text = text;
		
		Dictionary<ItemUtil.Atrb, string> stats = Formula.GetHtCoreFinalStat(hero, null, false, false, true);
		
		// The two arrays are paired by index, so each rate tag scales the attribute at the same
		// position. A nonzero rate multiplies the stat by (rate + 100) / 100 and truncates, e.g.
		// rate 20 on 150 gives 180 and rate -10 on 150 gives 135.
		string[] rateStatusTagName = new string[7]{"phy_atk_r", "mag_atk_r", "spr_atk_r", "phy_def_r", "mag_def_r", "spr_def_r", "hp_max_r"};
		ItemUtil.Atrb[] rateStatus = new ItemUtil.Atrb[7]{ItemUtil.Atrb.물공, ItemUtil.Atrb.마공, ItemUtil.Atrb.필공, ItemUtil.Atrb.물방, ItemUtil.Atrb.마방, ItemUtil.Atrb.필방, ItemUtil.Atrb.생명};
		for (int i = 0; i < rateStatusTagName.Length; ++i)
		{
			int rate = hero.GetFinalStatsBonusRate(rateStatusTagName[i]);
			if (rate != 0)
			{
				int stat = Convert.ToInt32(stats[rateStatus[i]]);
				stat = (int)((rate + 100f) / 100f * stat);
				stats[rateStatus[i]] = stat.ToString();
			}
		}
		
		// Warriors and specialists show physical attack in the attack label; every other class
		// shows magic attack there.
		if (heroClass == BattleSetting.kClassType_Warrior
		 || heroClass == BattleSetting.kClassType_Specialist)
		{
			_wantedInfoGo.transform.Find("Stats/Label_phyAtt_type").GetComponent<UILabel>().text = ItemUtil.GetAtrbTypeName(ItemUtil.Atrb.물공);
			_wantedInfoGo.transform.Find("Stats/Label_phyAtt").GetComponent<UILabel>().text = stats[ItemUtil.Atrb.물공];
		}
		else
		{
			_wantedInfoGo.transform.Find("Stats/Label_phyAtt_type").GetComponent<UILabel>().text = ItemUtil.GetAtrbTypeName(ItemUtil.Atrb.마공);
			_wantedInfoGo.transform.Find("Stats/Label_phyAtt").GetComponent<UILabel>().text = stats[ItemUtil.Atrb.마공];
		}
		
		_wantedInfoGo.transform.Find("Stats/Label_HP").GetComponent<UILabel>().text = stats[ItemUtil.Atrb.생명];
		_wantedInfoGo.transform.Find("Stats/Label_ttc").GetComponent<UILabel>().text = stats[ItemUtil.Atrb.공속];
		_wantedInfoGo.transform.Find("Stats/Label_spcAtt").GetComponent<UILabel>().text = stats[ItemUtil.Atrb.필공];
		_wantedInfoGo.transform.Find("Stats/Label_phyDef").GetComponent<UILabel>().text = stats[ItemUtil.Atrb.물방];
		_wantedInfoGo.transform.Find("Stats/Label_magDef").GetComponent<UILabel>().text = stats[ItemUtil.Atrb.마방];
		_wantedInfoGo.transform.Find("Stats/Label_spcDef").GetComponent<UILabel>().text = stats[ItemUtil.Atrb.필방];
	}

    /// <summary>
    /// Looks at four fixed slots; only Magic, Ultimate and Leader skills are drawn, labelled with
    /// the first letter of their type and centred around x 0. half comes from the full skill count,
    /// including skills of other types whose slots are blanked. Slots past the count are left as
    /// they were.
    /// </summary>
    private void SkillView()
    {
		float width = 0f;
		float gapWidth = 0f;
		
		int half = _hero._skillDataList.Count / 2;
		
        for (int i = 0; i < 4; ++i)
        {
			string obj = string.Format("Bn_Skill_{0}", i+1);
			UISprite backgroundSprite = _wantedInfoGo.transform.Find(string.Format("{0}/Background", obj)).GetComponent<UISprite>();
            UILabel label = _wantedInfoGo.transform.Find(string.Format("{0}/Label", obj)).GetComponent<UILabel>();

            if (i < _hero._skillDataList.Count)
            {
				SkillData skillData = _hero._skillDataList[i];
				
				string skillType = TableData.GetStr("db_skill", skillData._id.ToString(), "type");
                if (skillType == "Magic"
				 || skillType == "Ultimate"
				 || skillType == "Leader")
				{
					backgroundSprite.spriteName = skillData._id.ToString();
	                label.text = skillType[0].ToString();
	                _wantedInfoGo.transform.Find(string.Format("{0}", obj)).gameObject.SetActive(true);
					
					width = backgroundSprite.width;
					gapWidth = width / 2f;
					
					Vector3 pos = _wantedInfoGo.transform.Find(string.Format("{0}", obj)).localPosition;
					// Even count: with 4 skills, width 60 and gap 30, the step is 90 and the
					// offset 45, giving x -135, -45, 45 and 135. Odd count: 3 skills give (i - 1)
					// * 90, so -90, 0 and 90.
					if (_hero._skillDataList.Count % 2 == 0)
					{
						int i2 = 0;
						float plus = (width + gapWidth) / 2f;
						if (i < half)
						{
							i2 = 1;
							plus *= -1f;
						}
						float gx = (i - half + i2) * (width + gapWidth);
						pos.x = gx + plus;
					}
					else
					{
						pos.x = (i - half) * (width + gapWidth);
					}
					
					_wantedInfoGo.transform.Find(string.Format("{0}", obj)).localPosition = pos;
				}
				else
				{
					backgroundSprite.spriteName = string.Empty;
	                label.text = string.Empty;
				}
            }
        }
    }
	
	/// <summary>
	/// Opens an item tooltip at the current tooltip's height, on the opposite side when
	/// _useOppositeSideAdditionalView is set. Any existing ItemInfo tooltip is removed first, so
	/// only one is shown at a time.
	/// </summary>
	private void ItemInfoView(CommonItem itemSelect)
	{
		if (itemSelect.IsEmpty())
		{
			return;
		}
		
		Vector3 toolTipPos = _tooltipGo.transform.localPosition;
		if (_tooltip._useOppositeSideAdditionalView)
		{
			toolTipPos = (_tooltipGo.transform.localPosition.x == CommonUi._tooltipLeftPos.x) ? CommonUi._tooltipRightPos : CommonUi._tooltipLeftPos;
		}
		toolTipPos.y = _tooltipGo.transform.localPosition.y;
		
		string portraitStr = string.Format("thumb{0}", Util.GetThreeFiguresHeroPersonCodeStr(heroCode));
		
		if (_tooltipGo.transform.parent.Find("ItemInfo") != null && CommonUi.IsTooltip(_tooltipGo.transform.parent.Find("ItemInfo").gameObject))
		{
			CommonUi.TooltipRemove("ItemInfo");
		}
		
		CommonTooltip tooltip = new CommonTooltip();
		tooltip.Init(_tooltipGo.transform.parent.gameObject, toolTipPos, true);
		tooltip.SetFrameItemInfo(new CommonItemInfo(), itemSelect.GetItemData(), portraitStr);
	}
	
	/// <summary>
	/// Indices past the skill list are ignored, so buttons without a skill show nothing.
	/// </summary>
	private void SkillInfoView(int index)
	{
		if (index >= _hero._skillDataList.Count)
			return;
		
		SkillData skillData = _hero._skillDataList[index];
        uint skillCode = skillData._id;
				
		ShowSkillInfo(skillCode);
	}
	
	/// <summary>
	/// The default skill code 0 is what the click handler uses to reset the panel.
	/// </summary>
	private void ShowSkillInfo(uint skillCode = 0)
	{
		if (_wantedInfoGo != null)
		{
			GameObject go = _wantedInfoGo.transform.Find("SkillInfo").gameObject;
			
	        UiUtil.SetSkillInfo(go, skillCode);
		}
	}
}
