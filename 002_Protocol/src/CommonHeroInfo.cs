/*
 * Builds and runs a hero detail panel inside a tooltip. It can be fed either a live HeroData.Hero
 * or XML hero and item nodes, and both feed the same view steps. Each Init path fills the
 * equipment slots, the skill list and the final stat labels, then registers OnClick with the game
 * manager. Clicking a slot opens a second item tooltip next to this one, and clicking a skill
 * button fills the SkillInfo area. Uninit must run before the panel is thrown away; it unregisters
 * the handler and destroys both GameObjects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;

public class CommonHeroInfo
{
    /// <summary>
    /// Equipment slots keyed by part string. CreatedBufferItem fills it during Init, and every
    /// later lookup by part relies on that key being present, otherwise the indexer throws
    /// KeyNotFoundException.
    /// </summary>
    Dictionary<string, CommonItem> _commonItemList = new Dictionary<string, CommonItem>();
    bool _isActive;
    Dictionary<GameObject, string> _btnSkillCodeDic = new Dictionary<GameObject, string>();
    /// <summary>
    /// Copied from the hero during HeroInfoView and read by SkillView and SkillInfoView, so it must
    /// be filled before either of them runs.
    /// </summary>
    List<SkillData> _skillDataList = new List<SkillData>();
    CommonTooltip _tooltip;
    GameObject _tooltipGo;
    GameObject _heroInfoGo;
    /// <summary>
    /// Hero code as a string, kept so ItemInfoView can build the thumbnail name later without the
    /// hero object.
    /// </summary>
    string heroCode = string.Empty;
    string skillCode_1 = string.Empty;
    string skillCode_2 = string.Empty;

    public CommonHeroInfo ()
    {

    }

    /// <summary>
    /// XML entry point. The order matters: the item buffer must exist before HeroInfoView indexes
    /// _commonItemList, and SkillView must follow HeroInfoView because it reads the skills copied
    /// there.
    /// </summary>
    public void Init (CommonTooltip tooltip, XmlNode heroInfo, List<XmlNode> itemList)
    {
        _tooltip = tooltip;
        _tooltipGo = tooltip.GetTooltipGo ();

        _heroInfoGo = CommonUi.SetFrame (_tooltipGo, CommonUi._iFrameHeroInfoGo);
        // Moves SkillInfo three layers above the frame; ItemInfoView reapplies this after opening
        // a second tooltip.
        NGUITools.SetLayer (_heroInfoGo.transform.Find ("SkillInfo").gameObject, _heroInfoGo.layer + 3);

        // ItemInfoView is handed over here as the slot callback, which is how a slot click opens
        // the item tooltip.
        CommonItem.CreatedBufferItem (_heroInfoGo.transform.Find ("Items").gameObject, _commonItemList, null, ItemInfoView);
        HeroInfoView (heroInfo, itemList);

        SkillView ();

        Active ();


        Pj1._gameMgr.RegisterUiBtnOnClickHandler (this, OnClick);
    }

    /// <summary>
    /// Same sequence as the XML overload, but it starts from an existing hero, so items are looked
    /// up in the equipped item list instead of being parsed.
    /// </summary>
    public void Init (CommonTooltip tooltip, HeroData.Hero hero)
    {
        _tooltip = tooltip;
        _tooltipGo = tooltip.GetTooltipGo ();

        _heroInfoGo = CommonUi.SetFrame (_tooltipGo, CommonUi._iFrameHeroInfoGo);
        NGUITools.SetLayer (_heroInfoGo.transform.Find ("SkillInfo").gameObject, _heroInfoGo.layer + 3);

        CommonItem.CreatedBufferItem (_heroInfoGo.transform.Find ("Items").gameObject, _commonItemList, null, ItemInfoView);
        HeroInfoView (hero);

        SkillView ();

        Active ();


        Pj1._gameMgr.RegisterUiBtnOnClickHandler (this, OnClick);
    }

    /// <summary>
    /// Releases in roughly the reverse order of Init. Afterwards _heroInfoGo is null, so Active,
    /// Deactive and the view methods need a fresh Init before use.
    /// </summary>
    public void Uninit ()
    {
        Pj1._gameMgr.UnregisterUiBtnOnClickHandler (this);
        // Only calls Uninit on each slot and does not change the dictionary during the loop; the
        // Clear comes after the loop ends.
        foreach (KeyValuePair<string, CommonItem> p in _commonItemList)
        {
            _commonItemList [p.Key].Uninit ();
        }
        _commonItemList.Clear ();
        _skillDataList.Clear ();

        GameObject.Destroy (_heroInfoGo);
        _heroInfoGo = null;

        GameObject.Destroy (_tooltipGo);
        _tooltipGo = null;
        _tooltip = null;
    }

    public bool IsActive ()
    {
        return _isActive;
    }

    public void Active ()
    {
        _isActive = true;
        _heroInfoGo.SetActive (true);
    }

    public void Deactive ()
    {
        _isActive = false;
        _heroInfoGo.SetActive (false);
    }

    /// <summary>
    /// Ignored while the panel is deactivated. Every click first calls ShowSkillInfo with the
    /// default code 0, and a skill button then replaces that with its own skill through
    /// SkillInfoView.
    /// </summary>
    public void OnClick (GameObject uiObj)
    {
        if (IsActive () == false)
        {
            return;
        }

        ShowSkillInfo ();
        switch (uiObj.name)
        {
            case "Sprite_SkillInfo_Bg":
                {
                    ShowSkillInfo ();
                    break;
                }

            case "Bn_Skill_1":
                {
                    SkillInfoView (0);
                    break;
                }

            case "Bn_Skill_2":
                {
                    SkillInfoView (1);
                    break;
                }
        }
    }
    #region ui
    /// <summary>
    /// Equipped items are matched by hero._id against each item's _heroId. Each match is placed in
    /// the slot named by its part and marked with _isNewPopup.
    /// </summary>
    void HeroInfoView (HeroData.Hero hero)
    {
        heroCode = hero._code.ToString ();

        hero.SetSkillData ();

        foreach (var skill in hero._skillDataList)
        {
            _skillDataList.Add (skill);
        }

        for (int i = 0; i < GameData._itemData._eqItemDataList.Count; ++i)
        {
            var item = GameData._itemData._eqItemDataList [i] as ItemData.Item;
            if (hero._id == item._heroId)
            {
                var part = item._part;
                _commonItemList [part].SetItem (item);
                _commonItemList [part]._isNewPopup = true;

            }
        }

        // The SpritePart placeholder shows only on empty slots. For example, a part with no
        // matched item keeps GetItemData() null, so its placeholder is switched on.
        for (var i = 0; i < ItemUtil.kPartStrList.Length; ++i)
        {
            var part = ItemUtil.kPartStrList [i];
            var path = string.Format ("Items/ItemSlot_{0}/SpritePart", part);
            var isActive = (_commonItemList [part].GetItemData () == null);
            _heroInfoGo.transform.Find (path).gameObject.SetActive (isActive);
        }

        // Picks the placeholder icons for the arm slots from _armType. For example, type 3 sets
        // only rArm, leaves lArm empty, and so hides the larm slot. Any value outside 1 to 9
        // asserts and leaves both names empty.
        string rArm = string.Empty;
        string lArm = string.Empty;
        switch (hero._armType)
        {
            case 1:
                rArm = "icon_equip6";
                lArm = "icon_equip3";
                break;

            case 2:
                rArm = "icon_equip6";
                lArm = "icon_equip6";
                break;

            case 3:
                rArm = "icon_equip6";
                break;

            case 4:
            case 5:
                rArm = "icon_equip9";
                break;

            case 6:
                rArm = "icon_equip8";
                break;

            case 7:
                rArm = "icon_equip11";
                lArm = "icon_equip12";
                break;

            case 8:
                rArm = "icon_equip10";
                break;

            case 9:
                rArm = "icon_equip11";
                lArm = "icon_equip3";
                break;

            default:
                Util.Assert (false);
                break;
        }

        _heroInfoGo.transform.Find ("Items/ItemSlot_rarm/SpritePart").GetComponent <UISprite> ().spriteName = rArm;
        if (lArm.Length > 0)
        {
            _heroInfoGo.transform.Find ("Items/ItemSlot_larm").gameObject.SetActive (true);
            _heroInfoGo.transform.Find ("Items/ItemSlot_larm/SpritePart").GetComponent <UISprite> ().spriteName = lArm;
        }
        else
        {
            _heroInfoGo.transform.Find ("Items/ItemSlot_larm").gameObject.SetActive (false);
        }

        // Passes null for the item list; the XML overload passes the items it parsed instead.
        FinalStatsView (hero, null);
    }

    /// <summary>
    /// Builds a temporary hero from the XML attributes. code and level are required, because a
    /// missing attribute makes the Value access throw. cherry_bonus and each stat inside it are
    /// optional.
    /// </summary>
    void HeroInfoView (XmlNode heroInfo, List<XmlNode> itemList)
    {
        var hero = new HeroData.Hero ();

        hero._code = System.Convert.ToUInt32 (heroInfo.Attributes ["code"].Value);
        hero._level = System.Convert.ToInt32 (heroInfo.Attributes ["level"].Value);

        var cherryBonusNode = heroInfo.SelectSingleNode ("cherry_bonus");
        if (cherryBonusNode != null)
        {
            for (int i = 0; i < GameData.kStatStrArray.Length; ++i)
            {
                var statStr = GameData.kStatStrArray [i];
                if (cherryBonusNode.Attributes [statStr] != null)
                {
                    hero.SetCherryBonusStatsValue (statStr, System.Convert.ToInt32 (cherryBonusNode.Attributes [statStr].Value));
                }
            }
        }
        heroCode = hero._code.ToString ();

        hero.SetSkillData ();

        foreach (var skill in hero._skillDataList)
        {
            _skillDataList.Add (skill);
        }

        List<ItemData.Item> newItemList = new List<ItemData.Item> ();
        // Items are matched by comparing the hero's id attribute with each item's hero_id as raw
        // strings, so formatting differences such as leading zeros would not match. The id is
        // never stored on the hero object.
        foreach (var xmlItem in itemList)
        {
            var heroId = heroInfo.Attributes ["id"].Value;
            var heroId2 = xmlItem.Attributes ["hero_id"].Value;
            if (heroId2 == heroId)
            {
                var item = new ItemData.Item ();
                var part = xmlItem.Attributes ["part"].Value;
                item._code = System.Convert.ToUInt32 (xmlItem.Attributes ["code"].Value);
                item._level = System.Convert.ToInt32 (xmlItem.Attributes ["level"].Value);
                item._heroId = System.Convert.ToUInt32 (xmlItem.Attributes ["hero_id"].Value);
                item.SetPolish(UiUtil.GetPolishDataFromXml(xmlItem));

                _commonItemList [part].SetItem (item);
                _commonItemList [part]._isNewPopup = true;
                newItemList.Add (item);
            }
        }

        for (var i = 0; i < ItemUtil.kPartStrList.Length; ++i)
        {
            var part = ItemUtil.kPartStrList [i];
            var path = string.Format ("Items/ItemSlot_{0}/SpritePart", part);
            var isActive = (_commonItemList [part].GetItemData () == null);
            _heroInfoGo.transform.Find (path).gameObject.SetActive (isActive);
        }
        FinalStatsView (hero, newItemList);
    }

    /// <summary>
    /// Fills the portrait, class, grade, name and stat labels from table data and from
    /// Formula.GetHtCoreFinalStat. It also writes the table class into hero._classType.
    /// </summary>
    void FinalStatsView (HeroData.Hero hero, List<ItemData.Item> itemList)
    {
        // 영웅 기본정보
        var key = TableData.MakeKey (hero._code.ToString ());
        var heroClass = TableData.GetInt ("db_hero", key, "class");
        hero._classType = heroClass;
        var heroClassSpriteName = Util.GetHeroClassSpriteName (heroClass);
        var heroGradeSpriteName = Util.GetHeroGradeSpriteName (hero._code.ToString ());
        var heroGradeBgSpriteName = Util.GetHeroGradeBgSpriteName (hero._code.ToString ());
        var name = TableData.GetStr ("db_hero", key, "name");
        var nameLevelStr = string.Format ("Lv. {0} {1}", hero._level, name);
        // Pads the person code to three digits; for example, code 7 gives "thumb007".
        var thumbName = string.Format ("thumb{0:000}", Util.GetHeroPersonCode (hero._code));

        // hero infomation
        Util.SetHeroThumb (_heroInfoGo.transform.Find ("Sprite_Thumb").GetComponent <UITexture> (),
            thumbName, UIDrawCall.Clipping.AlphaClip);
        _heroInfoGo.transform.Find ("Sprite_Class").GetComponent <UISprite> ().spriteName = heroClassSpriteName;
        _heroInfoGo.transform.Find ("Sprite_Grade").GetComponent <UISprite> ().spriteName = heroGradeSpriteName;
        _heroInfoGo.transform.Find ("Sprite_Grade_Bg").GetComponent <UISprite> ().spriteName = heroGradeBgSpriteName;
        _heroInfoGo.transform.Find ("Label_Name").GetComponent <UILabel> ().text = nameLevelStr;

        var dicFinalStat = Formula.GetHtCoreFinalStat(hero, itemList, true, true, true);

        // Warrior and Specialist classes show the ItemUtil.Atrb.물공 value in the shared attack
        // label; every other class shows ItemUtil.Atrb.마공 there.
        if (heroClass == BattleSetting.kClassType_Warrior || heroClass == BattleSetting.kClassType_Specialist)
        {
            _heroInfoGo.transform.Find ("Stats/Label_phyAtt_type").GetComponent <UILabel> ().text = ItemUtil.GetAtrbTypeName(ItemUtil.Atrb.물공);
            _heroInfoGo.transform.Find ("Stats/Label_phyAtt").GetComponent <UILabel> ().text = dicFinalStat[ItemUtil.Atrb.물공];   
        }
        else
        {
            _heroInfoGo.transform.Find ("Stats/Label_phyAtt_type").GetComponent <UILabel> ().text = ItemUtil.GetAtrbTypeName(ItemUtil.Atrb.마공);
            _heroInfoGo.transform.Find ("Stats/Label_phyAtt").GetComponent <UILabel> ().text = dicFinalStat[ItemUtil.Atrb.마공];
        }
        _heroInfoGo.transform.Find ("Stats/Label_HP").GetComponent <UILabel> ().text = dicFinalStat[ItemUtil.Atrb.생명];
        _heroInfoGo.transform.Find ("Stats/Label_ttc").GetComponent <UILabel> ().text = dicFinalStat[ItemUtil.Atrb.공속];
        _heroInfoGo.transform.Find ("Stats/Label_spcAtt").GetComponent <UILabel> ().text = dicFinalStat[ItemUtil.Atrb.필공];
        _heroInfoGo.transform.Find ("Stats/Label_phyDef").GetComponent <UILabel> ().text = dicFinalStat[ItemUtil.Atrb.물방];
        _heroInfoGo.transform.Find ("Stats/Label_magDef").GetComponent <UILabel> ().text = dicFinalStat[ItemUtil.Atrb.마방];
        _heroInfoGo.transform.Find ("Stats/Label_spcDef").GetComponent <UILabel> ().text = dicFinalStat[ItemUtil.Atrb.필방];
    }

    /// <summary>
    /// Fills two skill buttons. Button 1 takes the first skill whose db_skill type is Magic or
    /// Ultimate, and button 2 takes the first Leader skill.
    /// </summary>
    void SkillView ()
    {
        for (int i = 0; i < 2; ++i)
        {
            var path = string.Format ("Bn_Skill_{0}", (i + 1));
            var sprite = _heroInfoGo.transform.Find (string.Format ("{0}/Background", path)).GetComponent <UISprite> ();
            var label = _heroInfoGo.transform.Find (string.Format ("{0}/Label", path)).GetComponent <UILabel> ();

            // A non-matching skill blanks the button, and a later match overwrites that and stops
            // the scan. With no match at all the button ends up blank; with an empty skill list
            // the button is left untouched.
            for (int j = 0; j < _skillDataList.Count; ++j)
            {
                var skillCode = _skillDataList [j]._id.ToString ();
                var type = string.Empty;
                if (skillCode != string.Empty)
                {
                    type = TableData.GetStr ("db_skill", skillCode, "type");
                }

                if (i == 0)
                {
                    if (type == "Magic")
                    {
                        sprite.spriteName = skillCode;
                        label.text = "M";
                        break;
                    }
                    else if (type == "Ultimate")
                    {
                        sprite.spriteName = skillCode;
                        label.text = "U";
                        break;
                    }
                    else
                    {
                        sprite.spriteName = string.Empty;
                        label.text = string.Empty;
                    }
                }
                else
                {
                    if (type == "Leader")
                    {
                        sprite.spriteName = skillCode;
                        label.text = "L";
                        break;
                    }
                    else
                    {
                        sprite.spriteName = string.Empty;
                        label.text = string.Empty;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Empty slots do nothing. Otherwise it opens an item tooltip as a sibling of this tooltip,
    /// after removing any ItemInfo tooltip already open.
    /// </summary>
    void ItemInfoView (CommonItem itemSelect)
    {
        if (itemSelect.IsEmpty () == true)
        {
            return;
        }

        var itemInfoTooltipPos = _tooltipGo.transform.localPosition;
        // With the opposite-side option set, the item tooltip goes to whichever fixed side this
        // tooltip is not on. For example, if this tooltip sits at the left x, the item tooltip
        // uses _tooltipRightPos. The y value is always copied from this tooltip.
        if (_tooltip._useOppositeSideAdditionalView)
        {
            itemInfoTooltipPos = (_tooltipGo.transform.localPosition.x == CommonUi._tooltipLeftPos.x) ? CommonUi._tooltipRightPos : CommonUi._tooltipLeftPos;
        }

        itemInfoTooltipPos.y = _tooltipGo.transform.localPosition.y;

        var thumbName = string.Format ("thumb{0}", Util.GetThreeFiguresHeroPersonCodeStr (heroCode));
        if (_tooltipGo.transform.parent.Find ("ItemInfo") != null && CommonUi.IsTooltip (_tooltipGo.transform.parent.Find ("ItemInfo").gameObject))
        {
            CommonUi.TooltipRemove ("ItemInfo");
            NGUITools.SetLayer (_heroInfoGo.transform.Find ("SkillInfo").gameObject, _heroInfoGo.layer + 3);
        }

        var commonTooltip = new CommonTooltip ();
        commonTooltip.Init (_tooltipGo.transform.parent.gameObject, itemInfoTooltipPos, true, false);

        var commonItemInfo = new CommonItemInfo ();
        commonTooltip.SetFrameItemInfo (commonItemInfo, itemSelect.GetItemData (), thumbName);

        NGUITools.SetLayer (_heroInfoGo.transform.Find ("SkillInfo").gameObject, _heroInfoGo.layer + 3);
    }

    /// <summary>
    /// Index 0 or 1 comes from the skill buttons. It returns early when the list is shorter than
    /// index + 1 or when the entry at that index has id 0.
    /// </summary>
    void SkillInfoView (int index)
    {
        if (index >= _skillDataList.Count)
        {
            return;
        }

        if (_skillDataList [index]._id == 0)
        {
            return;
        }

        uint skillId = 0;
        // Index 1 looks for the first leader skill under any of three type spellings, and index 0
        // takes the first skill that is not a leader. If nothing matches, skillId stays 0.
        for (int i = 0; i < _skillDataList.Count; ++i)
        {
            if (index == 1)
            {
                if (_skillDataList [i]._type == "l_skill" || _skillDataList [i]._type == "leader" || _skillDataList [i]._type == "Leader")
                {
                    skillId = _skillDataList [i]._id;
                    break;
                }
            } else
            {
                if (_skillDataList [i]._type != "l_skill" && _skillDataList [i]._type != "leader" && _skillDataList [i]._type != "Leader")
                {
                    skillId = _skillDataList [i]._id;
                    break;
                }
            }
        }

        ShowSkillInfo (skillId);
    }

    /// <summary>
    /// A skillCode of 0 is what OnClick passes to reset the area before a button picks a skill. The
    /// null check covers calls made after Uninit.
    /// </summary>
    void ShowSkillInfo (uint skillCode = 0)
    {
        if (_heroInfoGo != null)
        {
            var skillInfoGo = _heroInfoGo.transform.Find ("SkillInfo").gameObject;
            UiUtil.SetSkillInfo (skillInfoGo, skillCode);
        }
    }
    #endregion
}
