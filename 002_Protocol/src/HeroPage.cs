/*
 * Drives the hero screen: it shows one selected hero's model, stats, skills and equipment, and
 * switches between an info tab, an equipment inventory and level-up, stats-up and grade-up
 * sub-pages. Init caches the UI objects once. Activate picks the hero from the tutorial code,
 * _paramHeroCode or the first navigation entry, applies the requested filter and tab, then resets
 * those parameters. Equipping and unequipping start from tooltip callbacks, which save the current
 * final stats and send a request. OnGameEvent handles the response by refreshing the views and
 * queuing stat-change labels, and Update reveals those labels one at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Init builds the UI objects and Activate and Deactivate show and hide them. The public _param
/// fields are inputs set before Activate, which consumes them and resets them to their defaults at
/// its end.
/// </summary>
public class HeroPage : BasePage
{
	GameObject _pageGo;
	/// <summary>
	/// MainActiveInHierarchy switches this frame and _frameGo2 as a pair, and so does ActiveInven
	/// when its frame argument is true, so exactly one of the two is active after such a call.
	/// </summary>
	GameObject _frameGo1; // 영웅 장비 인벤 열린 상태
	GameObject _frameGo2; // 영웅 인벤 닫힌 상태
	GameObject _equipItemGo;
	GameObject _skillGo;

	/// <summary>
	/// Hero currently shown; the stats, skills, equipment slots and model are all built from it.
	/// Activate and OnNaviHeroSelection replace it with lookups from GameData._heroData.
	/// </summary>
	public HeroData.Hero _hero = new HeroData.Hero(); // default
	List<SkillData> _skillList = new List<SkillData>();
	/// <summary>
	/// Equipment slot wrappers keyed by part string, rebuilt in Activate from the children of
	/// _equipItemGo. EquipItemView indexes it with every entry of ItemUtil.kPartStrList, so each
	/// part needs a matching slot. ItemListView reads the equipped items from it for its power
	/// comparison.
	/// </summary>
	Dictionary<string, CommonItem> _equipItemDic = new Dictionary<string, CommonItem>();
	public GameObject _heroModelGo;
	public SkeletonAnimation _heroAni;
	/// <summary>
	/// Filter to apply on the next Activate; -1 means none. GoToBlacksmith stores the current
	/// filter here so the navigation list comes back the same.
	/// </summary>
	public int _paramFilterId = -1;
	/// <summary>
	/// Tab to open on the next Activate: 1 equip, 2 grade-up, 3 level-up, 4 stats-up. Any other
	/// value opens the info tab.
	/// </summary>
	public int _paramPage = -1;
	public HeroNaviPage _heroNaviPage;
	HeroPageLevelUp _heroPageLevelUp;
	HeroPageStatsUp _heroPageStatsUp;
	HeroPageGradeUp _heroPageGradeUp;
	GameObject _pageGrowGo; // 영웅정보 페이지
	GameObject _pageInvenGo; // 영웅장비 인벤 페이지
	GameObject _pageLevelUpGo;
	GameObject _pageGradeUpGo;
	GameObject _pageStatsUpGo;

	GameObject _btnEquip_Off;
	GameObject _btnEquip_On;
	GameObject _btnGrade_Off;
	GameObject _btnGrade_On;
	GameObject _btnGrow_Off;
	GameObject _btnGrow_On;
	GameObject _btnLvUp_Off;
	GameObject _btnLvUp_On;
	GameObject _btnStatUp_Off;
	GameObject _btnStatUp_On;

	

	// 영웅정보 페이지
	UILabel _growLevelLabel;
	UILabel _growLevelMaxLabel;
	UIProgressBar _growExpProgressBar;
	UILabel _growExpPercentLabel;

	UISprite _growGradeSprite;
	UIProgressBar _growGradeProgressBar;
	UILabel _growGradePercentLabel;

	UILabel _growClassLabel;
	UISprite _growClassSprite;

	UILabel[] _growStats;
	UILabel[] _growBonusStats;

	UILabel _growHpValueLabel;
	UILabel _growTtcValueLabel;
	UILabel _growPhyAttValueLabel;
	UILabel _growMagAttValueLabel;
	UILabel _growSpcAttValueLabel;
	UILabel _growPhyDefValueLabel;
	UILabel _growMagDefValueLabel;
	UILabel _growSpcDefValueLabel;

	UILabel _growHpBonusValueLabel;
	UILabel _growTtcBonusValueLabel;
	UILabel _growPhyAttBonusValueLabel;
	UILabel _growMagAttBonusValueLabel;
	UILabel _growSpcAttBonusValueLabel;
	UILabel _growPhyDefBonusValueLabel;
	UILabel _growMagDefBonusValueLabel;
	UILabel _growSpcDefBonusValueLabel;

	UILabel _growTotalPowerLabel;

	// 영웅장비 인벤 페이지
	List<ItemData.Item> _invenItemList = new List<ItemData.Item>();
	/// <summary>
	/// Inventory slot wrappers for the pooled ItemSlot_ cells, rebuilt in Activate. Repositioning
	/// lays them out and ItemListView fills them in enumeration order, so the first slots hold the
	/// sorted items and the rest are emptied. At most as many items are shown as this dictionary
	/// has slots.
	/// </summary>
	Dictionary<string, CommonItem> _commonItemList = new Dictionary<string, CommonItem>();
	UIPanel _itemScrollViewPanel;
	UIScrollView _itemScrollView;
	/// <summary>
	/// Clip range and position of the scroll panel as found in Init. ItemListView restores both
	/// when a part filter is opened, so the list starts again from its initial scroll position.
	/// </summary>
	Vector4 _defaultClipRange = new Vector4();
	Vector3 _defaultScrollPos = new Vector3();
	Transform _scrollViewItemParentTr;
	/// <summary>
	/// Part filter last passed to ItemListView; null means the whole storage list.
	/// </summary>
	string _invenPart;
	/// <summary>
	/// Inventory slot last clicked through ItemView. ItemInfoView checks this slot's item against
	/// the clicked equipment part, and ActiveInven clears the field.
	/// </summary>
	CommonItem _clickItem;
	ScrollViewFeedBackComponent _scrollFeedBack;

	// 능력치 축하 이펙트
	float _stateUpGoTimer;
	/// <summary>
	/// Final stats taken just before an equip or unequip request. SetStatUp subtracts these from
	/// the stats after the response to build the change labels.
	/// </summary>
	Dictionary<ItemUtil.Atrb,string> _preEquipfinalStatDic = new Dictionary<ItemUtil.Atrb, string>();
	/// <summary>
	/// Hidden change labels waiting to be shown. Update activates the first one each time
	/// _stateUpGoTimer reaches _stateUpGoTime seconds.
	/// </summary>
	List<GameObject> _stateUpGoList = new List<GameObject>();
	float _stateUpGoTime = 0.25f;

	GameObject _tooltipsGo;
	/// <summary>
	/// The equipment choice the inventory works against: either the equipped item of a clicked slot
	/// or a placeholder item carrying only the clicked empty slot's part. EquipItem takes its part
	/// from here, ItemListView scrolls to it, and the unequip response handler reads it.
	/// </summary>
	ItemData.Item _selectItem;

	ItemData.Item _tempOldEquipItem; // 장착 요청했던 옛날 아이템
	/// <summary>
	/// Read by the HeroEquipOutput handler, so EquipItem sets both fields before sending the
	/// request; Deactivate clears them.
	/// </summary>
	ItemData.Item _tempNewEquipItem; // 장착 요청했던 새로운 아이템

	/// <summary>
	/// Hero to show on the next Activate; 0 means none. While it is non-zero it also stops
	/// ResetHeroList from auto-clicking the first hero, so a hero restored on return is not
	/// replaced.
	/// </summary>
	public uint _paramHeroCode = 0;
	/// <summary>
	/// When true, the next HeroInfoView skips the hero's voice line. HeroInfoView resets it to
	/// false, so it mutes a single display.
	/// </summary>
	public bool _muteCurShowHeroVoice;
	/// <summary>
	/// Passed to the grade-up sub-page whenever that page is opened; Deactivate clears it.
	/// </summary>
	public List<PictureData.HeroPic> _paramPicList;

	public override string GetPageName()
	{
		return "HeroPage";
	}

	/// <summary>
	/// Loads the page prefab and caches the child objects the other methods use. Paths are fixed
	/// strings, so renaming a child in the prefab makes the matching FindChild return null and the
	/// following access throw.
	/// </summary>
	public override void Init()
	{
		base.Init();

		// The hero page prefab is added as a UI page; every other lookup in Init is relative to
		// its transform.
		_pageGo = Util.AddUiPage("UiPage/UI_HeroPage", true, true, true, true);
		// The page stays active while its children are looked up and the sub-pages initialised,
		// and is hidden again at the end of Init.
		_pageGo.SetActive(true);
		Transform anchor_tr = _pageGo.transform;
		_frameGo1 = anchor_tr.FindChild("Anchor/Frame").gameObject;
		_frameGo2 = anchor_tr.FindChild("Anchor/Frame_002").gameObject;

		_equipItemGo = anchor_tr.FindChild("Anchor/Hero_EquipItem").gameObject;
		_skillGo = anchor_tr.FindChild("Anchor/Hero_Skill").gameObject;
		NGUITools.SetLayer(_skillGo, _pageGo.layer + 1); // 툴팁이랑 레이어 맞춰서 UiObj 층 올림

		_pageGrowGo = anchor_tr.FindChild("Anchor/Hero_Grow").gameObject;
		{
			Transform pageGrowGo_tr = _pageGrowGo.transform;
			_growLevelLabel = pageGrowGo_tr.FindChild("Level/Label_Level").GetComponent<UILabel>();
			_growLevelMaxLabel = pageGrowGo_tr.FindChild("Level/Label_MaxLevel").GetComponent<UILabel>();
			_growExpProgressBar = pageGrowGo_tr.FindChild("Level/ProgressBar_Exp").GetComponent<UIProgressBar>();
			_growExpPercentLabel = pageGrowGo_tr.FindChild("Level/ProgressBar_Exp/Label_Percentage").GetComponent<UILabel>();
			_growGradeSprite = pageGrowGo_tr.FindChild("Grade/Sprite_Grade").GetComponent<UISprite>();
			_growGradeProgressBar = pageGrowGo_tr.FindChild("Grade/ProgressBar_Grade").GetComponent<UIProgressBar>();
			_growGradePercentLabel = pageGrowGo_tr.FindChild("Grade/ProgressBar_Grade/Label_Percentage").GetComponent<UILabel>();
			_growClassLabel = pageGrowGo_tr.FindChild("Class/Label_Grade_Text").GetComponent<UILabel>();
			_growClassSprite = pageGrowGo_tr.FindChild("Class/Sprite_Grade").GetComponent<UISprite>();

			// One label and one bonus label per entry of GameData.kStatStrArray, found as
			// Stats/Label_<stat> and Stats/Label_<stat>_bonus. StatsView writes indices 0 to 4, so
			// the array needs at least five entries.
			_growStats = new UILabel[GameData.kStatStrArray.Length];
			_growBonusStats = new UILabel[GameData.kStatStrArray.Length];
			for (int i = 0; i < GameData.kStatStrArray.Length; i++)
			{
				string statStr = GameData.kStatStrArray[i];
				string objPath = string.Format("Stats/Label_{0}", statStr);
				_growStats[i] = pageGrowGo_tr.FindChild(objPath).GetComponent<UILabel>();
				_growBonusStats[i] = pageGrowGo_tr.FindChild(string.Format("{0}_bonus", objPath)).GetComponent<UILabel>();
			}

			_growHpValueLabel = pageGrowGo_tr.FindChild("Stats_Final/Label_Hp_Value").GetComponent<UILabel>();
			_growTtcValueLabel = pageGrowGo_tr.FindChild("Stats_Final/Label_ttc_Value").GetComponent<UILabel>();
			_growPhyAttValueLabel = pageGrowGo_tr.FindChild("Stats_Final/Label_phyAtt_Value").GetComponent<UILabel>();
			_growMagAttValueLabel = pageGrowGo_tr.FindChild("Stats_Final/Label_magAtt_Value").GetComponent<UILabel>();
			_growSpcAttValueLabel = pageGrowGo_tr.FindChild("Stats_Final/Label_spcAtt_Value").GetComponent<UILabel>();
			_growPhyDefValueLabel = pageGrowGo_tr.FindChild("Stats_Final/Label_phyDef_Value").GetComponent<UILabel>();
			_growMagDefValueLabel = pageGrowGo_tr.FindChild("Stats_Final/Label_magDef_Value").GetComponent<UILabel>();
			_growSpcDefValueLabel = pageGrowGo_tr.FindChild("Stats_Final/Label_spcDef_Value").GetComponent<UILabel>();

			_growHpBonusValueLabel = pageGrowGo_tr.FindChild("Stats_Final/Label_Hp_Value_bonus").GetComponent<UILabel>();
			_growTtcBonusValueLabel = pageGrowGo_tr.FindChild("Stats_Final/Label_ttc_Value_bonus").GetComponent<UILabel>();
			_growPhyAttBonusValueLabel = pageGrowGo_tr.FindChild("Stats_Final/Label_phyAtt_Value_bonus").GetComponent<UILabel>();
			_growMagAttBonusValueLabel = pageGrowGo_tr.FindChild("Stats_Final/Label_magAtt_Value_bonus").GetComponent<UILabel>();
			_growSpcAttBonusValueLabel = pageGrowGo_tr.FindChild("Stats_Final/Label_spcAtt_Value_bonus").GetComponent<UILabel>();
			_growPhyDefBonusValueLabel = pageGrowGo_tr.FindChild("Stats_Final/Label_phyDef_Value_bonus").GetComponent<UILabel>();
			_growMagDefBonusValueLabel = pageGrowGo_tr.FindChild("Stats_Final/Label_magDef_Value_bonus").GetComponent<UILabel>();
			_growSpcDefBonusValueLabel = pageGrowGo_tr.FindChild("Stats_Final/Label_spcDef_Value_bonus").GetComponent<UILabel>();

			_growTotalPowerLabel = pageGrowGo_tr.FindChild("TotalPower/Label_power").GetComponent<UILabel>();
		}

		_pageInvenGo = anchor_tr.FindChild("Anchor/Hero_Inven").gameObject;
		{
			Transform pageInvenGo_tr = _pageInvenGo.transform;
			_itemScrollViewPanel = pageInvenGo_tr.FindChild("ItemView").GetComponent<UIPanel>();
			_itemScrollView = pageInvenGo_tr.FindChild("ItemView").GetComponent<UIScrollView>();
			// Captured before any scrolling so ItemListView can reset the panel to this state.
			_defaultClipRange = _itemScrollViewPanel.clipRange;
			_defaultScrollPos = _itemScrollViewPanel.transform.localPosition;

			_scrollViewItemParentTr = pageInvenGo_tr.FindChild("ItemView/scroll_view_item_parent");

			GameObject itemSlotPrefab = pageInvenGo_tr.FindChild("ItemView/ItemSlotCell").gameObject;
			// The feedback component is given the scroll view and the slot parent. ItemListView
			// later tells it how many items are live through SetSearchRange and UpdatePos.
			_scrollFeedBack = _itemScrollView.gameObject.AddComponent<ScrollViewFeedBackComponent>();
			if(_scrollFeedBack != null)
			{
				_scrollFeedBack.Init(_itemScrollView, _scrollViewItemParentTr.gameObject);
			}
			// Creates the pooled inventory cells ItemSlot_0 to ItemSlot_99 under the slot parent
			// from the template cell. Activate wraps the cells into _commonItemList.
			for(int i = 0; i< 100; ++i)
			{
				GameObject newItemObj = Util.AddUiObj(_scrollViewItemParentTr.gameObject, itemSlotPrefab);
				newItemObj.name = string.Format("ItemSlot_{0}", i);
			}
		}

		_pageLevelUpGo = anchor_tr.FindChild("Anchor/Page_LevelUp").gameObject;
		_pageStatsUpGo = anchor_tr.FindChild("Anchor/Page_StatsUp").gameObject;
		_pageGradeUpGo = anchor_tr.FindChild("Anchor/Page_GradeUp").gameObject;

		_btnEquip_Off = anchor_tr.FindChild("Anchor/Tab_Bn/Bn_Equip").gameObject;
		_btnEquip_On = anchor_tr.FindChild("Anchor/Tab_Bn/Bn_Equip_On").gameObject;
		_btnGrade_Off = anchor_tr.FindChild("Anchor/Tab_Bn/Bn_GradeUp").gameObject;
		_btnGrade_On = anchor_tr.FindChild("Anchor/Tab_Bn/Bn_GradeUp_On").gameObject;
		_btnGrow_Off = anchor_tr.FindChild("Anchor/Tab_Bn/Bn_Grow").gameObject;
		_btnGrow_On = anchor_tr.FindChild("Anchor/Tab_Bn/Bn_Grow_On").gameObject;
		_btnLvUp_Off = anchor_tr.FindChild("Anchor/Tab_Bn/Bn_LevelUp").gameObject;
		_btnLvUp_On = anchor_tr.FindChild("Anchor/Tab_Bn/Bn_LevelUp_On").gameObject;
		_btnStatUp_Off = anchor_tr.FindChild("Anchor/Tab_Bn/Bn_StatsUp").gameObject;
		_btnStatUp_On = anchor_tr.FindChild("Anchor/Tab_Bn/Bn_StatsUp_On").gameObject;
		_tooltipsGo = anchor_tr.FindChild("Anchor/Tooltips").gameObject;
		
		_heroNaviPage = new HeroNaviPage();
		// Selecting a hero in the navigation list calls OnNaviHeroSelection with the selected
		// index.
		_heroNaviPage.Init(new HtHorScrollList.ItemSelectionCb(OnNaviHeroSelection), UiUtil.LayerName.UI_1_0);

		_heroPageLevelUp = new HeroPageLevelUp();
		// Each sub-page receives this page and its root object. Update ticks them, and OnClick
		// switches between them.
		_heroPageLevelUp.Init(this, _pageLevelUpGo);

		_heroPageStatsUp = new HeroPageStatsUp();
		_heroPageStatsUp.Init(this, _pageStatsUpGo);

		_heroPageGradeUp = new HeroPageGradeUp();
		_heroPageGradeUp.Init(this, _pageGradeUpGo);

		_pageGo.SetActive(false);
	}

	// Singleton 객체는 close 가 없다.
	public override void Uninit()
	{
		// Nothing was built if Init never ran, so there is nothing to release.
		if (!_isInit)
			return;

		base.Uninit();

		if (_heroModelGo != null)
		{
			// The hero model came from the game manager's pool in HeroInfoView and is handed back
			// rather than destroyed.
			Pj1._gameMgr.GiveBackHeroModel(_heroModelGo);
			_heroModelGo = null;
		}

		// Equipment slot wrappers are uninitialised before the dictionary is cleared.
		foreach (KeyValuePair<string, CommonItem> item in _equipItemDic)
		{
			item.Value.Uninit();
		}
		_equipItemDic.Clear();

		_invenItemList.Clear();
		_commonItemList.Clear();
		_itemScrollViewPanel = null;
		_itemScrollView = null;

		_heroPageLevelUp.Uninit();
		_heroPageLevelUp = null;
		_heroPageStatsUp.Uninit();
		_heroPageStatsUp = null;
		_heroPageGradeUp.Uninit();
		_heroPageGradeUp = null;
		_heroNaviPage.Uninit();
		_heroNaviPage = null;

		_equipItemGo = null;
		_skillGo = null;
		_pageGrowGo = null;
		_pageInvenGo = null;
		_pageLevelUpGo = null;
		_pageGradeUpGo = null;
		_pageStatsUpGo = null;
		_btnEquip_Off = null;
		_btnEquip_On = null;
		_btnGrade_Off = null;
		_btnGrade_On = null;
		_btnGrow_Off = null;
		_btnGrow_On = null;
		_btnLvUp_Off = null;
		_btnLvUp_On = null;
		_btnStatUp_Off = null;
		_btnStatUp_On = null;
		_clickItem = null;
		_invenPart = null;

		_frameGo1 = null;
		_frameGo2 = null;
		
		UnityEngine.Object.Destroy(_pageGo);
		_pageGo = null;
	}

	public override void Activate()
	{
		// Init runs lazily on the first activation.
		if (!_isInit)
			Init();

		base.Activate();

		//장비아이템
		_equipItemDic.Clear();
		// Both slot dictionaries are cleared and recreated on each activation. Equipment slots
		// call ItemInfoView when clicked, and inventory slots call ItemView.
		CommonItem.CreatedBufferItem(_equipItemGo, _equipItemDic, null, ItemInfoView);
		_commonItemList.Clear();
		CommonItem.CreatedBufferItem(_scrollViewItemParentTr.gameObject, _commonItemList, null, ItemView);

		List<uint> teamCodeHeroList = HeroNaviPage.GetTeamHeroCodeList();
		// The navigation list starts with filter id 0 and calls ResetHeroList when the filter
		// changes.
		_heroNaviPage.Activate(HeroNaviPage.GetFilterDataList(), 0.ToString(), new HeroNaviFilterList.FilterChangeHandler(ResetHeroList), true);

		// A pending tutorial hero code overrides _paramHeroCode and is consumed here, so it
		// applies once.
		if(TutorialGlobalData._heroPageFirstHeroCode != 0)
		{
			_paramHeroCode = TutorialGlobalData._heroPageFirstHeroCode;
			TutorialGlobalData._heroPageFirstHeroCode = 0;
		}

		if (_paramHeroCode != 0)
		{
			_hero = GameData._heroData.GetHeroDataFromCode(_paramHeroCode);
			// 영웅 코드로 영웅을 찾다가 못찾을 경우 초상화 코드로 재 검색
			if(_hero == null) _hero = GameData._heroData.GetHeroDataFromPersonCode(_paramHeroCode);
			_muteCurShowHeroVoice = false;
		}
		else
		{
			// With no requested hero, the first entry of the navigation list is shown and its
			// voice line is muted.
			_hero = GameData._heroData.GetHeroDataFromCode(_heroNaviPage._heroNaviScrollList._heroCodeList[0]);
			_muteCurShowHeroVoice = true;
		}

		// The requested filter is applied to the popup and to the list. When a hero was requested,
		// _paramHeroCode is still non-zero at this point, so ResetHeroList keeps that hero instead
		// of clicking the first entry.
		if(_paramFilterId != -1)
		{
			_heroNaviPage._heroNaviFilterPopup.SetFilter((HeroNaviFilterPopup.FilterList)_paramFilterId);
			ResetHeroList(_paramFilterId.ToString());
		}

		// scoll view 에서 선택 위치 재조정
		int selIdx = 0;
		foreach(HtHorScrollListItem listItem in _heroNaviPage._heroNaviScrollList._htHorScrollList._uiHeroList)
		{
			if(_hero._code == Convert.ToInt32(listItem._id))
			{
				break;
			}
			selIdx++;
		}
		_heroNaviPage._heroNaviScrollList._htHorScrollList.SetSelection(selIdx);
		_heroNaviPage._heroNaviScrollList.SetScrollPosToSelectItem();
		
		// Shows the shared top bar on this page's layer with the hero title and the cash info.
		CommonUi._topUiOfCampPage.Active(_pageGo.layer, TextMacro.TextUI.Text_영웅);
		CommonUi._topUiOfCampPage.ActiveCashInfo();
		// _layerOffset is 5 while this page is up and goes back to 0 in Deactivate. Several
		// handlers below set it to 5 again after clearing tooltips.
		CommonUi._layerOffset = 5;

		EquipItemView();

		
		// Tabs other than info are opened through OnClick with the tab's off-state button, so the
		// same close-and-switch logic runs as for a tap.
		if(_paramPage == 1) // Equip
		{
			OnClick(_btnEquip_Off);
		}
		else if(_paramPage == 2) // GradeUp
		{
			OnClick(_btnGrade_Off);
		}
		else if(_paramPage == 3) // LevelUp
		{
			OnClick(_btnLvUp_Off);
		}
		else if(_paramPage == 4) // StatsUp
		{
			OnClick(_btnStatUp_Off);
		}
		else // _paramPage == 0  or -1
		{
			// Info tab: highlights the grow button, closes the inventory while restoring the
			// frame, then shows the info panels.
			ButtonManager(_btnGrow_Off.name);
			
			ActiveInven(false, null, true);
			MainActiveInHierarchy(true);	// 이걸 해 줘야 처음부터 버튼이 On 처리 됨.
		}
		
		_pageGo.SetActive(true);
		
		// Stops the Animator under each tab button's active Animation child. It looks on that
		// child first and then in its children, and only disables an Animator that has a
		// controller assigned.
		Transform tabBn = _pageGo.transform.Find("Anchor/Tab_Bn");
		for(int  i = 0; i < tabBn.childCount; ++i)
		{
			Transform animTr = tabBn.GetChild(i).Find("Animation");
			if(animTr != null && animTr.gameObject.activeSelf)
			{
				var anim = animTr.GetComponent<Animator>();
				if(anim == null) anim = animTr.GetComponentInChildren<Animator>();
				if(anim != null && anim.runtimeAnimatorController != null)
					anim.enabled = false;	
			}
		}
		
		// Parameters are consumed here, so a later Activate without new values falls back to the
		// defaults.
		_paramHeroCode = 0;
		_paramFilterId = -1;
		_paramPage = -1;
	}

	public override void Deactivate()
	{
		base.Deactivate();

		_invenPart = null;

		_pageGo.SetActive(false);
		_paramHeroCode = 0;
		_paramFilterId = -1;
		_paramPage = -1;
		_paramPicList = null;

		// ActiveInven with its defaults hides the inventory, clears _selectItem and puts the hero
		// frame into its closed-inventory layout.
		ActiveInven();

		_heroPageLevelUp.Deactive();
		_heroPageStatsUp.Deactive();
		_heroPageGradeUp.Deactive();
		_heroNaviPage.Deactivate();
		// Called with skill code 0, which sets the skill info panel to no skill.
		ShowSkillInfo();
		CommonUi._basicMsgBox.Deactivate();
		CommonUi._topUiOfCampPage.Deactive();
		CommonUi._layerOffset = 0;


		_tempOldEquipItem = null;
		_tempNewEquipItem = null;
	}

	/// <summary>
	/// With true, shows the centred hero in frame 1 together with the equipment, skill and info
	/// panels. With false, shows frame 2 with the hero moved to x -141 and its grade and class
	/// visible, and hides those three panels. The info tab passes true; the level-up, stats-up and
	/// grade-up tabs pass false.
	/// </summary>
	public void MainActiveInHierarchy(bool active)
	{
		if(active)
		{
			_pageGo.transform.FindChild("Anchor/Hero/Hero/Grade").gameObject.SetActive(false);
			_pageGo.transform.FindChild("Anchor/Hero/Hero/Sprite_Class").gameObject.SetActive(false);
			_pageGo.transform.FindChild("Anchor/Hero/Hero").localPosition = Vector3.zero;
			_frameGo1.SetActive(true);
			_frameGo2.SetActive(false);
		}
		else
		{
			_pageGo.transform.FindChild("Anchor/Hero/Hero/Grade").gameObject.SetActive(true);
			_pageGo.transform.FindChild("Anchor/Hero/Hero/Sprite_Class").gameObject.SetActive(true);
			_pageGo.transform.FindChild("Anchor/Hero/Hero").localPosition = new Vector3(-141, 0, 0);
			_frameGo2.SetActive(true);
			_frameGo1.SetActive(false);
		}

		_equipItemGo.SetActive(active);
		_skillGo.SetActive(active);
		_pageGrowGo.SetActive(active);
	}

	/// <summary>
	/// Opens or closes the equipment inventory. On every call the inventory slots get the scroll
	/// view's drag handling again and are sprung back to their grid places. When opening, the list
	/// is filled for the given part (null for the whole storage) and the equipment slots are
	/// refreshed; when closing, _selectItem is dropped.
	/// </summary>
	public void ActiveInven(bool active = false, string part = null, bool frame = true)
	{

		foreach (KeyValuePair<string, CommonItem> item in _commonItemList)
		{
			item.Value.AddDragScrollView(_itemScrollView);
		}
		Repositioning();

		_clickItem = null;
		if (active)
		{
			ItemListView(part);
			EquipItemView();
		}
		else
		{
			_selectItem = null;
		}

		// With frame true, the hero layout follows active in the same way as in
		// MainActiveInHierarchy, but the info panel is left as it is. Tab switches pass false and
		// set the layout through MainActiveInHierarchy themselves.
		if(frame)
		{
			if(active)
			{
				_pageGo.transform.FindChild("Anchor/Hero/Hero/Grade").gameObject.SetActive(false);
				_pageGo.transform.FindChild("Anchor/Hero/Hero/Sprite_Class").gameObject.SetActive(false);
				_pageGo.transform.FindChild("Anchor/Hero/Hero").localPosition = Vector3.zero;
				_frameGo1.SetActive(true);
				_frameGo2.SetActive(false);
			}
			else
			{
				_pageGo.transform.FindChild("Anchor/Hero/Hero/Grade").gameObject.SetActive(true);
				_pageGo.transform.FindChild("Anchor/Hero/Hero/Sprite_Class").gameObject.SetActive(true);
				_pageGo.transform.FindChild("Anchor/Hero/Hero").localPosition = new Vector3(-141, 0, 0);
				_frameGo2.SetActive(true);
				_frameGo1.SetActive(false);
			}
			_equipItemGo.SetActive(active);
			_skillGo.SetActive(active);
		}

		_pageInvenGo.SetActive(active);
	}

	public HeroData.Hero GetHero()
	{
		return _hero;
	}
	
	/// <summary>
	/// Refreshes the level, name and grade sprites after growth. It plays Win with Idle passed as
	/// the follow-up, along with the hero's satisfied voice and a sound effect.
	/// </summary>
	public void HeroUp() // 영웅이 만족
	{
		string gradeSpriteName = Util.GetHeroGradeSpriteName(_hero._code.ToString());
		string gradeBgSpriteName = Util.GetHeroGradeBgSpriteName(_hero._code.ToString());
		string levelName = string.Format("Lv {0} {1}", _hero._level, TableData.GetStr("db_hero", _hero._code.ToString(), "name"));
		_pageGo.transform.Find("Anchor/Hero/Label_LevelName").GetComponent<UILabel>().text = levelName;
		_pageGo.transform.Find("Anchor/Hero/Hero/Grade/Sprite_Grade").GetComponent<UISprite>().spriteName = gradeSpriteName;
		_pageGo.transform.Find("Anchor/Hero/Hero/Grade/Sprite_Grade_Bg").GetComponent<UISprite>().spriteName = gradeBgSpriteName;

		Ani.Play(_heroAni, "Win", "Idle");

		// Sound
		string heroCode = _hero._code.ToString();
		string character = TableData.GetStr("db_hero", heroCode, "character");
		Util.AddCharacterSound("mlv_satisfied", character);
		Pj1._soundMgr.AddSound("evm_satisfied");
	}

	public void HeroIdle() // 만족 > Idle
	{
		Ani.Play(_heroAni, "Idle", null);
	}

	/// <summary>
	/// Ticks the navigation list and the three sub-pages while the page is active, then reveals
	/// queued stat-change labels. With three labels queued, they appear roughly 0.25, 0.5 and 0.75
	/// seconds later, because the timer restarts at 0 after each reveal.
	/// </summary>
	public override void Update()
	{
		if (!IsActive())
			return;
		
		base.Update();

		if(_heroNaviPage != null)
			_heroNaviPage.Update();

		if(_heroPageGradeUp != null)
			_heroPageGradeUp.Update();
		if(_heroPageLevelUp != null)
			_heroPageLevelUp.Update();
		if(_heroPageStatsUp != null)
			_heroPageStatsUp.Update();

		if(_stateUpGoList.Count > 0)
		{
			_stateUpGoTimer+= Time.deltaTime;
			if(_stateUpGoTimer >= _stateUpGoTime)
			{
				_stateUpGoTimer = 0;
				_stateUpGoList[0].SetActive(true);
				_stateUpGoList.Remove(_stateUpGoList[0]);
			}
		}
	}

	/// <summary>
	/// Handles server responses for this page and returns true when it consumed the event. Events
	/// that arrive while the page is inactive are not handled.
	/// </summary>
	public override bool OnGameEvent(Pj1.GameEvent gameEvent, System.Object eventData)
	{
		if (!IsActive())
			return false;

		switch (gameEvent)
		{
		// Equip response: the slot and storage effects run first, then the views are rebuilt, the
		// list is reloaded for the new item's part, and SetStatUp compares against the stats saved
		// in EquipItem. EquipItemView runs before ItemListView because the power comparison there
		// reads the equipped items from _equipItemDic.
		case Pj1.GameEvent.HeroEquipOutput:
			EquipItemCallBack(_tempNewEquipItem);
			EquipItemView();
			StatsView();

			ItemListView(_tempNewEquipItem._part);
			SetStatUp();
			return true;
		case Pj1.GameEvent.HeroUnequipOutput:
			{
				// Expects _selectItem to still hold the item chosen in ItemInfoView. The list is
				// reopened for that item's part, and ActiveFx plays on its equipment slot and on
				// the storage slot that now holds the same item id. The search stops at the first
				// empty slot, since filled slots come first.
				ItemData.Item selectedItem = _selectItem;
				ActiveInven(true, selectedItem._part, true);
				_equipItemDic[_selectItem._part].ActiveFx();
				var enumerator = _commonItemList.GetEnumerator();
				while (enumerator.MoveNext())
				{
					if (enumerator.Current.Value.IsEmpty())
					{
						break;
					}
					else if (_selectItem._id == enumerator.Current.Value.GetItemData()._id)
					{
						enumerator.Current.Value.ActiveFx();
						break;
					}
				}
				ItemListView(_selectItem._part);
				_selectItem = null;
				EquipItemView();
				StatsView();
				SetStatUp();	
			}
			return true;
		case Pj1.GameEvent.ItemUpgradeOutput:
			{
				// An upgraded item changes the hero's item bonus, so the bonus is recalculated;
				// the views are not redrawn here.
				_hero.RecalcItemBonus();
			}
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Routes taps by object name. Each tap first clears the skill info panel and the item effects.
	/// </summary>
	public override void OnClick(GameObject uiObj)
	{
		if (!IsActive())
			return;

		ShowSkillInfo();
		ClearItemFx();

		switch (uiObj.name)
		{
			case "Bn_Close":
				Close();
				break;

			case "Bn_Grow":
				{
					// Info tab: closes whichever sub-page is open, hides the inventory without
					// touching the frame, then sets the info layout and redraws the stats and
					// equipment.
					ButtonManager(uiObj.name);
					if(_heroPageLevelUp.IsActive())
					{
						_heroPageLevelUp.Deactive();
					}
					if(_heroPageStatsUp.IsActive())
					{
						_heroPageStatsUp.Deactive();
					}
					if(_heroPageGradeUp.IsActive())
					{
						_heroPageGradeUp.Deactive();
					}
					ActiveInven(false, null, false);
					MainActiveInHierarchy(true);
					StatsView();
					EquipItemView();
				}
				break;
			case "Bn_LevelUp":
			case "Bn_LevelUp2":
				{
					// The second button of each pair is mapped to the tab's main name, because
					// ButtonManager matches against the off-state button names.
					string btnName = uiObj.name;
					if(btnName == "Bn_LevelUp2") btnName = "Bn_LevelUp";
					
					ButtonManager(btnName);
					if(_heroPageStatsUp.IsActive())
					{
						_heroPageStatsUp.Deactive();
					}
					if(_heroPageGradeUp.IsActive())
					{
						_heroPageGradeUp.Deactive();
					}
					_heroPageLevelUp.Active();
					ActiveInven(false, null, false);
					MainActiveInHierarchy(false);
				}
				break;
			case "Bn_StatsUp":
			case "Bn_StatsUp2":
				{
					string btnName = uiObj.name;
					if(btnName == "Bn_StatsUp2") btnName = "Bn_StatsUp";
					
					ButtonManager(btnName);
					if(_heroPageLevelUp.IsActive())
					{
						_heroPageLevelUp.Deactive();
					}
					if(_heroPageGradeUp.IsActive())
					{
						_heroPageGradeUp.Deactive();
					}
					_heroPageStatsUp.Active();
					ActiveInven(false, null, false);
					MainActiveInHierarchy(false);
				}
				break;
			case "Bn_GradeUp":
			case "Bn_GradeUp2":
				{
					string btnName = uiObj.name;
					if(btnName == "Bn_GradeUp2") btnName = "Bn_GradeUp";
					
					ButtonManager(btnName);
					if(_heroPageLevelUp.IsActive())
					{
						_heroPageLevelUp.Deactive();
					}
					if(_heroPageStatsUp.IsActive())
					{
						_heroPageStatsUp.Deactive();
					}
					_heroPageGradeUp.Active(_paramPicList);
					ActiveInven(false, null, false);
					MainActiveInHierarchy(false);
				}
				break;
			case "Bn_Equip":
				{
					ButtonManager(uiObj.name);
					if(_heroPageLevelUp.IsActive())
					{
						_heroPageLevelUp.Deactive();
					}
					if(_heroPageStatsUp.IsActive())
					{
						_heroPageStatsUp.Deactive();
					}
					if(_heroPageGradeUp.IsActive())
					{
						_heroPageGradeUp.Deactive();
					}
					
					// Equip tab: the info panel is hidden and the inventory opens on the whole
					// storage, since no part is passed.
					_pageGrowGo.SetActive(false);
					ActiveInven(true);
				}
				break;
			case "Hero":
			case "Bn_ShowAllParts":
				{
					// Tapping the hero plays Win or Camp at random unless one of them is already
					// playing. With the inventory open, the tap also switches the list to the
					// whole storage.
					string [] aniList = new string[]{"Win",
						"Camp"};

				    bool isAniPlaying = false;
				    for (int i = 0; i < aniList.Length; ++i )
				    {
					isAniPlaying = Ani.IsPlaying(_heroAni, aniList[ i ] );
					if (isAniPlaying )
					    break;
				    }

				    if (isAniPlaying == false)
				    {
					int rIndex = UnityEngine.Random.Range(0, aniList.Length);
					Ani.Play(_heroAni, aniList[rIndex], "Idle" );
				    }
				    if(_pageInvenGo.activeInHierarchy)
					ItemInfoView(null);
					break;
				}
			case "Bn_Skill_1":
				{
					// Buttons 1 and 2 map to indices 0 and 1, which SkillInfoView resolves by
					// skill type.
					SkillInfoView(0);
				}
				break;
			case "Bn_Skill_2":
				{
					SkillInfoView(1);
				}
				break;
			case "Bn_Help":
				// The help page shown depends on whether the inventory is open.
				if(_pageInvenGo.activeInHierarchy)
					CommonUi._basicMsgBox.AtiveHelp(BasicMsgBox.Page.영웅장비);
				else
					CommonUi._basicMsgBox.AtiveHelp(BasicMsgBox.Page.영웅정보);
				
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Stops the effects on both the inventory and the equipment slots.
	/// </summary>
	void ClearItemFx()
	{
		var enumerator = _commonItemList.GetEnumerator();
		while (enumerator.MoveNext())
		{
			enumerator.Current.Value.ClearActiveFx();
		}

		enumerator = _equipItemDic.GetEnumerator();
		while (enumerator.MoveNext())
		{
			enumerator.Current.Value.ClearActiveFx();
		}
	}

	/// <summary>
	/// Shows the On variant of the tab whose off-state name equals uiObjName and the Off variant of
	/// each other tab. For example, Bn_Equip hides Bn_Equip and shows Bn_Equip_On while Bn_Grow
	/// stays shown. The grade, level and stats tabs are only touched when their tutorial flags are
	/// set, and any of these that is not selected has its Animator stopped.
	/// </summary>
	void ButtonManager(string uiObjName)
	{
			_btnEquip_Off.SetActive(uiObjName != _btnEquip_Off.name);
			_btnEquip_On.SetActive(uiObjName == _btnEquip_Off.name);
			
			if(TutorialGlobalData._activeGradePage)
			{
				_btnGrade_Off.SetActive(uiObjName != _btnGrade_Off.name);
				_btnGrade_On.SetActive(uiObjName == _btnGrade_Off.name);
				if(_btnGrade_Off != null &&  uiObjName != _btnGrade_Off.name)
				{
					Transform animTr = _btnGrade_Off.transform.FindChild("Animation");
					if(animTr != null)
					{
						var anim = animTr.GetComponent<Animator>();
						if(anim == null) anim = animTr.GetComponentInChildren<Animator>();
						if(anim != null && anim.runtimeAnimatorController != null)
							anim.enabled = false;	
					}
				}
			}
			
			if(TutorialGlobalData._activeLevelPage)
			{
				_btnLvUp_Off.SetActive(uiObjName != _btnLvUp_Off.name);
				_btnLvUp_On.SetActive(uiObjName == _btnLvUp_Off.name);
				if(_btnLvUp_Off != null &&  uiObjName != _btnLvUp_Off.name)
				{
					Transform animTr = _btnLvUp_Off.transform.FindChild("Animation");
					if(animTr != null)
					{
						var anim = animTr.GetComponent<Animator>();
						if(anim == null) anim = animTr.GetComponentInChildren<Animator>();
						if(anim != null && anim.runtimeAnimatorController != null)
							anim.enabled = false;	
					}
				}
			}

			if(TutorialGlobalData._activeStatsPage)
			{
				_btnStatUp_Off.SetActive(uiObjName != _btnStatUp_Off.name);
				_btnStatUp_On.SetActive(uiObjName == _btnStatUp_Off.name);
				if(_btnStatUp_Off != null &&  uiObjName != _btnStatUp_Off.name)
				{
					Transform animTr = _btnStatUp_Off.transform.FindChild("Animation");
					if(animTr != null)
					{
						var anim = animTr.GetComponent<Animator>();
						if(anim == null) anim = animTr.GetComponentInChildren<Animator>();
						if(anim != null && anim.runtimeAnimatorController != null)
							anim.enabled = false;	
					}
				}
			}

			_btnGrow_Off.SetActive(uiObjName != _btnGrow_Off.name);
			_btnGrow_On.SetActive(uiObjName == _btnGrow_Off.name);
	}
	/// <summary>
	/// Clears tooltips, deactivates this page only when UiUtil.PreviousPage is set, and requests
	/// CampMainPage as the next page.
	/// </summary>
	public override void Close()
	{
		CommonUi.TooltipClear();

		if (UiUtil.PreviousPage != null)
		{
			Deactivate();
		}

		SetNextPage("CampMainPage");
	}

	/// <summary>
	/// Switches the page to the newly selected hero. An index of -1 keeps the current _hero and
	/// just redraws it. The open sub-page or inventory is activated again so it shows the new hero,
	/// and the storage list is then reloaded without a part filter.
	/// </summary>
	void OnNaviHeroSelection(int selItemIdx)
	{
		CommonUi.TooltipClear();
		CommonUi._layerOffset = 5;

		// 페이지를 바로 넘기지 않고 skip / cancel 경우
		if (selItemIdx != -1)
		{
			_hero = GameData._heroData.GetHeroDataFromCode(_heroNaviPage.GetSelectionHeroCode());
		}
				
		HeroInfoView();
		_selectItem = null;
        _clickItem = null;

		if(_heroPageLevelUp.IsActive())
		{
			_heroPageLevelUp.Active();
		}
		else if(_heroPageStatsUp.IsActive())
		{
			_heroPageStatsUp.Active();
		}
		else if(_heroPageGradeUp.IsActive())
		{
			_heroPageGradeUp.Active(_paramPicList);
		}
		else if(_pageInvenGo.activeInHierarchy)
		{
			ActiveInven(true);
		}
		
		ItemListView();
	}

	/// <summary>
	/// Refills the navigation list for a filter id. The first hero is clicked only when the filter
	/// gave results and no hero was requested, which lets Activate restore a returning hero.
	/// </summary>
	void ResetHeroList(string newFilterId)
	{
		List<uint> heroCodeList = HeroNaviPage.GetFilteringHeroCodeList(newFilterId);
		_heroNaviPage.ResetHeroList(heroCodeList);

		if(heroCodeList.Count > 0 && _paramHeroCode == 0)
			_heroNaviPage._heroNaviScrollList._htHorScrollList.OnClick(_heroNaviPage._heroNaviScrollList._htHorScrollList._uiHeroList[0]._go);
	}

	/// <summary>
	/// Redraws everything tied to which hero is shown: the title, the class and grade sprites, the
	/// model, the skill list, and the equipment, stats and skill views.
	/// </summary>
	void HeroInfoView()
	{
		string heroNameLevel = string.Format("Lv {0} {1}", _hero._level, TableData.GetStr("db_hero", _hero._code.ToString(), "name"));
		string spriteClassName = Util.GetHeroClassSpriteName(_hero._classType);
		string spriteGradeName = Util.GetHeroGradeSpriteName(_hero._code.ToString());
		string spriteGradeBgName = Util.GetHeroGradeBgSpriteName(_hero._code.ToString());

		_pageGo.transform.Find("Anchor/Hero/Label_LevelName").GetComponent<UILabel>().text = heroNameLevel;
		_pageGo.transform.Find("Anchor/Hero/Hero/Sprite_Class").GetComponent<UISprite>().spriteName = spriteClassName;
		_pageGo.transform.Find("Anchor/Hero/Hero/Grade/Sprite_Grade").GetComponent<UISprite>().spriteName = spriteGradeName;
		_pageGo.transform.Find("Anchor/Hero/Hero/Grade/Sprite_Grade_Bg").GetComponent<UISprite>().spriteName = spriteGradeBgName;

		// The old model is handed back to the pool before a new one is taken, so switching heroes
		// does not keep extra models around.
		if (_heroModelGo != null)
		{
			Pj1._gameMgr.GiveBackHeroModel(_heroModelGo);
			_heroModelGo = null;
		}

		Transform transSample = _pageGo.transform.Find("Anchor/Hero/Hero/hero_sample");
		// The new model is parented beside the hero_sample marker and copies its world position,
		// local scale and layer.
		_heroModelGo = Pj1._gameMgr.PopHeroModel(transSample.parent.gameObject, _hero._code.ToString());
		_heroModelGo.name = string.Format("hero_{0}", _hero._code);
		_heroModelGo.transform.position = transSample.position;
		_heroModelGo.transform.localScale = transSample.localScale;
		_heroModelGo.layer = transSample.gameObject.layer;

		_heroAni = _heroModelGo.GetComponent<SkeletonAnimation>();
		
		// Plays the hero's greeting voice unless it is muted for this one display.
		if( _muteCurShowHeroVoice == false )
			Util.AddCharacterSound("mlv_yes", TableData.GetStr("db_hero", _hero._code.ToString(), "character") );
		
		_muteCurShowHeroVoice = false;

		_skillList.Clear();
		foreach (SkillData skillData in _hero._skillDataList)
		{
				_skillList.Add(skillData);
		}
		
		EquipItemView();
		StatsView();
		SkillView();
	}

	/// <summary>
	/// Fills the info panel from _hero. The bars use float division, so exp 30 of 120 gives 0.25
	/// and the label reads 25%. The percentage is truncated, so 0.999 shows 99%. A zero _nextExp or
	/// _nextGradeExp gives Infinity or NaN rather than an exception.
	/// </summary>
	void StatsView()
	{
		float levelPercentVal = (float)_hero._exp / (float)_hero._nextExp;
		float gradePercentVal = (float)_hero._gradeExp / (float)_hero._nextGradeExp;

		string levelStr = string.Format("{0}", _hero._level);
		string maxLevelStr = string.Format("[888888]/ {0}Lv", _hero.GetMaxLevel());
		string gradeStr = string.Format("[efd776]{0}", _hero.GetGrade());
		string gradeSpriteName = Util.GetHeroGradeSpriteName(_hero._code.ToString());
		string classType = Util.GetHeroClassName(_hero._classType);
		string classSpriteName = Util.GetHeroClassSpriteName(_hero._classType.ToString());
		
		_growLevelLabel.text = levelStr;
		_growLevelMaxLabel.text = maxLevelStr;
		_growExpProgressBar.value = levelPercentVal;
		_growExpPercentLabel.text = string.Format("{0}%",(int)(levelPercentVal*100));

		_growGradeSprite.spriteName = gradeSpriteName;
		_growGradeProgressBar.value = gradePercentVal;
		_growGradePercentLabel.text = string.Format("{0}%",(int)(gradePercentVal*100));

		_growClassLabel.text = classType;
		
		_growClassSprite.spriteName = classSpriteName;

		// The first dictionary, with all three flags set, supplies the shown values.
		// UiUtil.GetInterval compares it with the second, which has the first two flags cleared,
		// to fill the bonus labels, drawn in grey through the NGUI colour tag [888888].
		Dictionary<ItemUtil.Atrb, string> withItemStat = Formula.GetHtCoreFinalStat(_hero, null, true, true, true);
		Dictionary<ItemUtil.Atrb, string> baseStat = Formula.GetHtCoreFinalStat(_hero, null, false, false, true);
		string strStr = UiUtil.GetInterval(withItemStat[ItemUtil.Atrb.힘], baseStat[ItemUtil.Atrb.힘]);
		string agiStr = UiUtil.GetInterval(withItemStat[ItemUtil.Atrb.민], baseStat[ItemUtil.Atrb.민]);
		string magStr = UiUtil.GetInterval(withItemStat[ItemUtil.Atrb.기], baseStat[ItemUtil.Atrb.기]);
		string intStr = UiUtil.GetInterval(withItemStat[ItemUtil.Atrb.지], baseStat[ItemUtil.Atrb.지]);
		string ctlStr = UiUtil.GetInterval(withItemStat[ItemUtil.Atrb.체], baseStat[ItemUtil.Atrb.체]);
		string hpStr = UiUtil.GetInterval(withItemStat[ItemUtil.Atrb.생명], baseStat[ItemUtil.Atrb.생명]);
		string attTermStr = UiUtil.GetInterval(withItemStat[ItemUtil.Atrb.공속], baseStat[ItemUtil.Atrb.공속]);
		string phyAttStr = UiUtil.GetInterval(withItemStat[ItemUtil.Atrb.물공], baseStat[ItemUtil.Atrb.물공]);
		string magAttStr = UiUtil.GetInterval(withItemStat[ItemUtil.Atrb.마공], baseStat[ItemUtil.Atrb.마공]);
		string spcAttStr = UiUtil.GetInterval(withItemStat[ItemUtil.Atrb.필공], baseStat[ItemUtil.Atrb.필공]);
		string phyDefStr = UiUtil.GetInterval(withItemStat[ItemUtil.Atrb.물방], baseStat[ItemUtil.Atrb.물방]);
		string magDefStr = UiUtil.GetInterval(withItemStat[ItemUtil.Atrb.마방], baseStat[ItemUtil.Atrb.마방]);
		string spcDefStr = UiUtil.GetInterval(withItemStat[ItemUtil.Atrb.필방], baseStat[ItemUtil.Atrb.필방]);

		// Indices 0 to 4 must follow the order of GameData.kStatStrArray, because Init found each
		// label by that array's names.
		_growStats[0].text = withItemStat[ItemUtil.Atrb.힘];
		_growStats[1].text = withItemStat[ItemUtil.Atrb.민];
		_growStats[2].text = withItemStat[ItemUtil.Atrb.기];
		_growStats[3].text = withItemStat[ItemUtil.Atrb.지];
		_growStats[4].text = withItemStat[ItemUtil.Atrb.체];
		
		_growBonusStats[0].text = string.Format("[888888]{0}", strStr);
		_growBonusStats[1].text = string.Format("[888888]{0}", agiStr);
		_growBonusStats[2].text = string.Format("[888888]{0}", magStr);
		_growBonusStats[3].text = string.Format("[888888]{0}", intStr);
		_growBonusStats[4].text = string.Format("[888888]{0}", ctlStr);

		_growHpValueLabel.text = withItemStat[ItemUtil.Atrb.생명];
		_growTtcValueLabel.text = withItemStat[ItemUtil.Atrb.공속];
		_growPhyAttValueLabel.text = withItemStat[ItemUtil.Atrb.물공];
		_growMagAttValueLabel.text = withItemStat[ItemUtil.Atrb.마공];
		_growSpcAttValueLabel.text = withItemStat[ItemUtil.Atrb.필공];
		_growPhyDefValueLabel.text = withItemStat[ItemUtil.Atrb.물방];
		_growMagDefValueLabel.text = withItemStat[ItemUtil.Atrb.마방];
		_growSpcDefValueLabel.text = withItemStat[ItemUtil.Atrb.필방];
		
		_growHpBonusValueLabel.text = string.Format("[888888]{0}", hpStr);
		_growTtcBonusValueLabel.text = string.Format("[888888]{0}", attTermStr);
		_growPhyAttBonusValueLabel.text = string.Format("[888888]{0}", phyAttStr);
		_growMagAttBonusValueLabel.text = string.Format("[888888]{0}", magAttStr);
		_growSpcAttBonusValueLabel.text = string.Format("[888888]{0}", spcAttStr);
		_growPhyDefBonusValueLabel.text = string.Format("[888888]{0}", phyDefStr);
		_growMagDefBonusValueLabel.text = string.Format("[888888]{0}", magDefStr);
		_growSpcDefBonusValueLabel.text = string.Format("[888888]{0}", spcDefStr);

		_growTotalPowerLabel.text = _hero.GetTotalPower().ToString();
	}

	/// <summary>
	/// Builds floating labels for the eight derived stats that changed with the last equip or
	/// unequip, comparing current final stats with _preEquipfinalStatDic. Both values go through
	/// Convert.ToInt32, so they must be whole-number strings. Gains are queued before losses: a
	/// stat going from 120 to 150 queues "+30" first, and one going from 80 to 70 queues "-10"
	/// after it, with the minus coming from the value itself.
	/// </summary>
	void SetStatUp()
	{
		Dictionary<ItemUtil.Atrb, string> nowfinalStatDic = new Dictionary<ItemUtil.Atrb, string>();
		nowfinalStatDic = Formula.GetHtCoreFinalStat(_hero, null, true, true, true);
		ItemUtil.Atrb[] upCheckItem = new ItemUtil.Atrb[]{
			ItemUtil.Atrb.생명,
			ItemUtil.Atrb.공속,
			ItemUtil.Atrb.물공,
			ItemUtil.Atrb.마공,
			ItemUtil.Atrb.필공,
			ItemUtil.Atrb.물방,
			ItemUtil.Atrb.마방,
			ItemUtil.Atrb.필방,
		};

		for(int i =0; i < upCheckItem.Length; ++i)
		{
			ItemUtil.Atrb atrb = upCheckItem[i];
			int preVal = Convert.ToInt32(_preEquipfinalStatDic[atrb]);
			int nowVal = Convert.ToInt32(nowfinalStatDic[atrb]);
			int plusVal = nowVal - preVal;

			if(plusVal > 0)
			{
				GameObject fxLabel = ResourcesBundle.Load("Effect/Fx_UpLabel", typeof(GameObject)) as GameObject;
				GameObject fxStatup = Util.AddChild(_equipItemGo, fxLabel);
				fxStatup.GetComponent<UILabel>().text = 
					string.Format("{0} +{1}", ItemUtil.GetAtrbTypeName(atrb), plusVal);
				// Labels sit two layers above the equipment panel and start hidden; Update reveals
				// them in queue order.
				NGUITools.SetLayer(fxStatup, _equipItemGo.layer + 2);
				fxStatup.SetActive(false);
				_stateUpGoList.Add(fxStatup);
			}
		}

		for(int i =0; i < upCheckItem.Length; ++i)
		{
			ItemUtil.Atrb atrb = upCheckItem[i];
			int preVal = Convert.ToInt32(_preEquipfinalStatDic[atrb]);
			int nowVal = Convert.ToInt32(nowfinalStatDic[atrb]);
			int plusVal = nowVal - preVal;
			
			if(plusVal < 0)
			{
				GameObject fxLabel = ResourcesBundle.Load("Effect/Fx_DownLabel", typeof(GameObject)) as GameObject;
				GameObject fxStatDown = Util.AddChild(_equipItemGo, fxLabel);
				fxStatDown.GetComponent<UILabel>().text = 
					string.Format("{0} {1}", ItemUtil.GetAtrbTypeName(atrb), plusVal);
				NGUITools.SetLayer(fxStatDown, _equipItemGo.layer + 2);
				fxStatDown.SetActive(false);
				_stateUpGoList.Add(fxStatDown);
			}
		}
	}

	/// <summary>
	/// For each of the two buttons, scans the skill list for the first skill of the wanted type and
	/// sets the icon from its id and a letter. Entries that do not match blank the button until a
	/// match ends the scan, so a hero without such a skill shows an empty button. With an empty
	/// list, the button keeps its previous content.
	/// </summary>
	void SkillView()
	{
		// Skill[0] - 마법/궁극기, Skill[1] - 리더
		for (int i = 0; i < 2; ++i)
		{
			string skillName = string.Format("Bn_Skill_{0}", i + 1);
			UISprite spriteIcon = _skillGo.transform.Find(string.Format("{0}/Sprite_Icon", skillName)).GetComponent<UISprite>();
			UILabel label = _skillGo.transform.Find(string.Format("{0}/Label", skillName)).GetComponent<UILabel>();
			
			for (int j = 0; j < _skillList.Count; ++j)
			{
				string skillType = _skillList[j]._type;

				if (i == 0)
				{
					if (skillType == "magic")
					{
						spriteIcon.spriteName = _skillList[j]._id.ToString();
						label.text = "M";
						break;
					}
					else if (skillType == "ultimate")
					{
						spriteIcon.spriteName = _skillList[j]._id.ToString();
						label.text = "U";
						break;
					}
					else
					{				
						spriteIcon.spriteName = string.Empty;
						label.text = string.Empty;
					}
				}
				else
				{
					if (skillType == "leader")
					{
						spriteIcon.spriteName = _skillList[j]._id.ToString();
						label.text = "L";
						break;
					}
					else
					{
						spriteIcon.spriteName = string.Empty;
						label.text = string.Empty;
					}
				}
			}
		}
	}

	/// <summary>
	/// Refreshes the equipment slots from GameData for _hero, then sets the hand slot art from the
	/// hero's arm type.
	/// </summary>
	void EquipItemView()
	{
		for (int i = 0; i < ItemUtil.kPartStrList.Length; i++)
		{
			string part = ItemUtil.kPartStrList[i];
			ItemData.Item equipItem = GameData.GetEqItemData(_hero._id, part);
			_equipItemDic[part].SetItem(equipItem, false, _hero._level);// 장착중인 아이템은 장착 창에서는 Lv제한 표시 안함
			_equipItemDic[part]._isNewPopup = true;
			string itemSlot = string.Format("ItemSlot_{0}", part);

			// 아이템의 표시 내용
			if (equipItem != null)
			{
				_equipItemGo.transform.Find(string.Format("{0}/SpritePart",itemSlot)).gameObject.SetActive(false);
				_equipItemGo.transform.Find(string.Format("{0}/Label_Empty",itemSlot)).gameObject.SetActive(false);
			}
			else // Empty
			{
				_equipItemGo.transform.Find(string.Format("{0}/SpritePart",itemSlot)).gameObject.SetActive(true); // 장비부위 이미지
				_equipItemGo.transform.Find(string.Format("{0}/Label_Empty",itemSlot)).gameObject.SetActive(false); // 착용 가능한 아이템 있으면 On
				
				// The hint label turns on when some unequipped item (_heroId 0) fits this class,
				// arm type and part and the hero meets its required level. The first such item
				// ends the scan.
				foreach (ItemData.Item item in GameData._itemData._eqItemDataList) // 착용 가능한 아이템 있는지 확인
				{
					if (item._heroId == 0 &&
						ItemUtil.IsEquipableItem(_hero._classType
												                , _hero._armType
						                        , ItemUtil.GetPartType(part)
												                , ItemUtil.GetItemType(item))
						)
					{
						if(_hero._level >= ItemUtil.GetIntValue(item._code.ToString(), ItemUtil.DbAtrbBase.reqLv))
						{
							_equipItemGo.transform.Find(string.Format("{0}/Label_Empty",itemSlot)).gameObject.SetActive(true);
							break;
						}
					}
					else
					{
						_equipItemGo.transform.Find(string.Format("{0}/Label_Empty",itemSlot)).gameObject.SetActive(false);
					}
				}
			}
		}

		string spriteRightArm = string.Empty;
		string spriteLeftArm = string.Empty;

		// Arm types 1 to 9 choose the right-hand and left-hand part sprites. Any other value
		// triggers Util.Assert and leaves both names empty. For example, arm type 3 sets only a
		// right sprite, so the left-hand slot is hidden below.
		switch (_hero._armType)
		{
			// Right Hand
			case 1: // Sword
				{
					spriteRightArm = "icon_equip6";
					spriteLeftArm = "icon_equip3";
				}
				break;
			case 2: // Axe
				{
					spriteRightArm = "icon_equip6";
					spriteLeftArm = "icon_equip6";
				}
				break;
			case 3: // Spear
				{
					spriteRightArm = "icon_equip6";
					spriteLeftArm = string.Empty;
				}
				break;
			case 4: // Arrow
			case 5: // Fan
				{
					spriteRightArm = "icon_equip9";
					spriteLeftArm = string.Empty;
				}
				break;
			case 6: // Rod
				{
					spriteRightArm = "icon_equip8";
					spriteLeftArm = string.Empty;
				}
				break;
			case 7: // 커티쉬소드
				{
					spriteRightArm = "icon_equip11";
					spriteLeftArm = "icon_equip12";
				}
				break;
			case 8: // 팔디므소드
				{
					spriteRightArm = "icon_equip10";
					spriteLeftArm = string.Empty;
				}
				break;
			case 9: // ChainSword
				{
					spriteRightArm = "icon_equip11";
					spriteLeftArm = "icon_equip3";
				}
				break;
			default:
				Util.Assert(false);
				break;
		}

		_equipItemGo.transform.Find("ItemSlot_rarm/SpritePart").GetComponent<UISprite>().spriteName = spriteRightArm;
		if(spriteLeftArm.Length > 0)
		{
			_equipItemGo.transform.Find("ItemSlot_larm").gameObject.SetActive(true);
			_equipItemGo.transform.Find("ItemSlot_larm/SpritePart").GetComponent<UISprite>().spriteName = spriteLeftArm;
		}
		else
		{
			_equipItemGo.transform.Find("ItemSlot_larm").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Fills the inventory slots with unequipped items (_heroId 0), either those that fit one part
	/// or the whole storage. It sorts them and marks which ones would raise the hero's total power.
	/// An empty string is treated as null, meaning the whole storage.
	/// </summary>
	void ItemListView(string part = null)
	{
		if (part == string.Empty) part = null;
		_invenPart = part;

		int count = 0;
		_invenItemList.Clear();
		Dictionary<string,ItemData.Item> selectItemDic = new Dictionary<string, ItemData.Item>();

		// 현재 착용 중인 아이템의 부위
		if (part != null)
		{
			_pageInvenGo.transform.Find("Label_Title").GetComponent<UILabel>().text = TableData.GetStr("db_text_ui", "text_item_available", "text");

			// 스크롤 리셋시키기
			_itemScrollView.currentMomentum = Vector3.zero;
			_itemScrollViewPanel.clipRange = _defaultClipRange;
			_itemScrollViewPanel.transform.localPosition = _defaultScrollPos;
			// A SpringPanel left from an earlier scroll is removed so it does not pull the panel
			// away from the restored position.
			SpringPanel spring = _itemScrollView.transform.GetComponent<SpringPanel>();
			if(spring != null)
			{
				GameObject.Destroy(spring);
			}

			foreach (ItemData.Item item in GameData._itemData._eqItemDataList)
			{
				Util.Assert(!item._isInvalid);
				if(item._heroId == 0)
				{
					int itemType = ItemUtil.GetItemType(item);
					if (
							(part.Length == 0 && ItemUtil.IsEquipableItem(_hero._classType
							                                    , _hero._armType
							                                    , itemType)
							 ) 
							 ||
							(part.Length > 0)	 && ItemUtil.IsEquipableItem(_hero._classType
					                                    , _hero._armType
					                                    , ItemUtil.GetPartType(part)
					                                    , itemType)
					                                   
							 )
					{
						++count;
						_invenItemList.Add(item);
					}

				}
			}
			// With a part filter, only that part's equipped item takes part in the power
			// comparison.
			if(_equipItemDic.ContainsKey(part) && _equipItemDic[part].GetItemData() != null)
			{
				selectItemDic.Add(part, _equipItemDic[part].GetItemData());
			}
		}
		else
		{
			_pageInvenGo.transform.Find("Label_Title").GetComponent<UILabel>().text = TextMacro.TextUI.Text_창고;

			foreach (ItemData.Item item in GameData._itemData._eqItemDataList)
			{
				Util.Assert(!item._isInvalid);
				if(item._heroId == 0)
				{
					++count;
					_invenItemList.Add(item);	
				}
			}
			// Without a filter, each filled equipment slot takes part in the comparison.
			var enumerator = _equipItemDic.GetEnumerator();
			while (enumerator.MoveNext())
			{
				if(enumerator.Current.Value.GetItemData() != null)
				{
					selectItemDic.Add(enumerator.Current.Key, enumerator.Current.Value.GetItemData());
				}
			}
		}

		// With nothing to show, all slots are cleared and hidden and the feedback range is set to
		// zero items.
		if (_invenItemList.Count == 0) // count == 0
		{
			_pageInvenGo.transform.Find("Label_Empty").gameObject.SetActive(true);

			foreach (KeyValuePair<string, CommonItem> item in _commonItemList)
			{
				item.Value.SetItem(null);
				item.Value.Deactive();
			}
			_scrollFeedBack.SetSearchRange(0, _invenItemList.Count);
			_scrollFeedBack.UpdatePos();
		}
		else
		{
			_pageInvenGo.transform.Find("Label_Empty").gameObject.SetActive(false);

			
			// Sorting happens before filling, so slot order follows SortCanEquipList.
			_invenItemList.Sort(new SortCanEquipList(_hero));
			_scrollFeedBack.SetSearchRange(0, _invenItemList.Count);
			_scrollFeedBack.UpdatePos();
			
			Dictionary<string,int> selPowerDic = new Dictionary<string, int>();
			int totalPower = _hero.GetTotalPower();
			List<CommonItem> powerCompareItemList = new List<CommonItem>();
			List<CommonItem> levelUnUseableItemList = new List<CommonItem>();
			int i = 0;

			// Items go into slots in enumeration order; slots beyond the item count are emptied
			// and hidden.
			foreach (KeyValuePair<string, CommonItem> item in _commonItemList)
			{
				if(i < _invenItemList.Count)
				{
					item.Value.SetItem(_invenItemList[i++], part != null? true : false, _hero._level);
					item.Value.Active();

					int checkItemType = ItemUtil.GetItemType(item.Value.GetItemData());
					if (ItemUtil.IsEquipableItem(_hero._classType, _hero._armType, checkItemType))
					{
						item.Value.SameClass();
						// For an item this hero can wear, each part it can go to is tried. When
						// that part holds an item, total power is recomputed with the candidate
						// replacing it. If the level requirement is met and the new total is
						// higher, the item is marked as a gain, the replaced equipment slot is
						// recorded once, and the scan stops. With a total of 1000 and a candidate
						// giving 1040, the item is marked and the equipped slot is highlighted
						// later. A part with nothing equipped marks no gain.
						ArrayList equipablePartList = ItemUtil.GetAvailablePartStrList(_hero, item.Value.GetItemData());
						bool dontEquip = false;
						for (int j = 0; j < equipablePartList.Count; ++j)
						{
							if(selectItemDic.ContainsKey(equipablePartList[j] as string))
							{
								dontEquip = true;
								ItemData.Item selectedItem = selectItemDic[equipablePartList[j] as string];
								CommonItem preCommonItem = _equipItemDic[equipablePartList[j] as string];

								List<ItemData.Item> nowEquipItemList = new List<ItemData.Item>();
								var enumerator = _equipItemDic.GetEnumerator();
								while (enumerator.MoveNext())
								{
									if(enumerator.Current.Value.GetItemData() != null)
									{
										if(enumerator.Current.Key != equipablePartList[j] as string)
										{
											nowEquipItemList.Add(enumerator.Current.Value.GetItemData());
										}
									}
								}
								nowEquipItemList.Add(item.Value.GetItemData());

								int newTotalPower = ItemUtil.GetTotalPower(nowEquipItemList, _hero, _hero._classType);
								nowEquipItemList.Clear();
								int needLv = ItemUtil.GetIntValue(item.Value.GetItemData()._code.ToString(), ItemUtil.DbAtrbBase.reqLv);
								// A required level above the hero's marks no gain for this part,
								// but later parts are still tried.
								if(_hero._level < needLv)
								{
									item.Value.SetItemPower(false);
								}
								else
								{
									if(totalPower < newTotalPower)
									{
										item.Value.SetItemPower(true);
										bool overlap = false;
										for(int k =0; k < powerCompareItemList.Count; ++k)
										{
											if(powerCompareItemList[k] == preCommonItem) //중복 방지
											{
												overlap = true;
												break;
											}
										}
										if(!overlap)
										{
											powerCompareItemList.Add(preCommonItem);
										}
										break;
									}
									else
									{
										item.Value.SetItemPower(false);
									}
								}
							}
							else
							{
								dontEquip = true;
								item.Value.SetItemPower(false);
							}
						}
						// dontEquip stays false only when GetAvailablePartStrList returned no
						// parts; the item is then marked as a gain.
						if(!dontEquip)
						{
							item.Value.SetItemPower(true);
						}
					}
					else
					{
						item.Value.DifferentClass();
					}
				}
				else // i >= _invenItemList.Count
				{
					item.Value.SetItem(null);
					item.Value.Deactive();
				}
			}


			selPowerDic.Clear();
			// Old markers on the equipment slots are cleared before the recorded ones are shown.
			// The whole storage clears all slots; a part filter clears that part, and rarm or larm
			// clears both hands.
			if(part == null)
			{
				ClearEqItemPower();
			}
			else
			{
				if(part == "rarm")
				{
					ClearEqItemPower("larm");
				}
				else if(part == "larm")
				{
					ClearEqItemPower("rarm");
				}
				ClearEqItemPower(part);
			}

			for(int j = 0; j < powerCompareItemList.Count; ++j)
			{
				if(powerCompareItemList[j].GetItemData() != null)
				{
					powerCompareItemList[j].ShowPowerItemPoint(true);
				}
			}
			powerCompareItemList.Clear();
			selectItemDic.Clear();

			// 선택한 아이템 위치로 스크롤 이동
			if(_selectItem != null)
			{
				// Scrolls so the selected item's slot is in view. The panel's y becomes the
				// negative of the slot's local y, but not below the default y, and the clip centre
				// y takes the slot's y, capped at 20. A slot at y -220 gives panel y 220 and clip
				// y -220. If no slot matches, the clip y becomes 0.
				bool isFind = false;
				Vector3 localPositionY = Vector3.zero;
				var enumerator = _commonItemList.GetEnumerator();
				while (enumerator.MoveNext())
				{
					if (enumerator.Current.Value.IsEmpty())
					{
						break;
					}
					else if (_selectItem._id == enumerator.Current.Value.GetItemData()._id)
					{
						localPositionY = enumerator.Current.Value.GetItemSlotObject().transform.localPosition;
						isFind = true;
						break;
					}
				}
				Vector3 posY = _itemScrollViewPanel.gameObject.transform.localPosition;
				if(isFind)
				{
					posY.y = -localPositionY.y;
				}
				if(posY.y < _defaultScrollPos.y)
				{
					posY.y = _defaultScrollPos.y;
				}
				_itemScrollViewPanel.gameObject.transform.localPosition = posY;

				Vector4 clipRange = _itemScrollViewPanel.clipRange;
				clipRange.y = localPositionY.y;
				if(clipRange.y > 20f)
				{
					clipRange.y = 20f;
				}
				_itemScrollViewPanel.clipRange = clipRange;
			}
		}
	}

	/// <summary>
	/// Hides the gain marker on the equipment slots that hold an item object.
	/// </summary>
	void ClearEqItemPower()
	{
		var enumerator = _equipItemDic.GetEnumerator();
		while (enumerator.MoveNext())
		{
			if(enumerator.Current.Value.GetItemObject() != null)
			{
				enumerator.Current.Value.ShowPowerItemPoint(false);
			}
		}
	}

	/// <summary>
	/// Hides the marker on one equipment slot, if that part exists in the dictionary.
	/// </summary>
	void ClearEqItemPower(string part)
	{
		if(_equipItemDic.ContainsKey(part))
		{
			_equipItemDic[part].ShowPowerItemPoint(false);
		}
	}

	/// <summary>
	/// Places the inventory slots on a grid of five per row, 106 units apart horizontally and 110
	/// vertically, starting at (-215, 130) and going down. The seventh slot (x_pos 1, y_pos -1)
	/// lands at (-109, 20). In play mode the move is animated with SpringPosition at strength 15;
	/// outside play mode the position is set directly.
	/// </summary>
	void Repositioning()
	{
		int x_pos = 0;
		int y_pos = 0;
		int line_number = 5; //한줄에 몇개 있는지?
		Vector3 spacing_size = new Vector3(6,10,0);
		Vector3 slot_size = new Vector3(100,100,1);
		Vector3 postion_bias = new Vector3(-215,130,0);
		
		foreach (KeyValuePair<string, CommonItem> item in _commonItemList)
		{
			Vector3 target_pos = Vector3.zero;
			target_pos.x = (slot_size.x + spacing_size.x) * x_pos;
			target_pos.y = (slot_size.y + spacing_size.y) * y_pos;
			target_pos += postion_bias;

			if(Application.isPlaying)
			{
				SpringPosition.Begin(item.Value.GetItemSlotObject(), target_pos, 15);
			}
			else
			{
				item.Value.SetPos(target_pos);
			}
			if (++x_pos >= line_number)
			{
				x_pos = 0;
				--y_pos;
			}
		}
	}

	/// <summary>
	/// Inventory slot tap: remembers the slot and opens a right-side tooltip. Its action button
	/// unequips an item that is already on a hero (_heroId non-zero) and equips any other. The
	/// enhance label is only given when the shop page flag is set, though GoToBlacksmith is passed
	/// as its callback either way.
	/// </summary>
	void ItemView(CommonItem selectedItem)
	{
		_clickItem = selectedItem;

		bool equiped = selectedItem.GetItemData()._heroId != 0;
		CommonItemInfo.OnClickHandler clickEvent = null;
		if(equiped)
		{
			clickEvent = UnequipItem;	
		}
		else
		{
			clickEvent = EquipItem;	
		}

		CommonTooltip tooltip1 = new CommonTooltip();
		tooltip1.Init(_pageGo.transform.Find("Anchor/Tooltips").gameObject, CommonUi._tooltipRightPos, true);
		if(TutorialGlobalData._activeShopPage)
		{
			tooltip1.SetFrameItemInfo(new CommonItemInfo(), selectedItem.GetItemData(), null, null
			                          , TextMacro.TextUI.Text_강화
			                          , equiped ? TextMacro.TextUI.Text_해제 : TextMacro.TextUI.Text_장착
			                          , null, null, GoToBlacksmith, clickEvent, null);
		}
		else
		{
			tooltip1.SetFrameItemInfo(new CommonItemInfo(), selectedItem.GetItemData(), null, null
			                          , null
			                          , equiped ? TextMacro.TextUI.Text_해제 : TextMacro.TextUI.Text_장착
			                          , null, null, GoToBlacksmith, clickEvent, null);
		}
		Pj1._soundMgr.AddSound("sfx_ui_touch_ver1");
	}

	/// <summary>
	/// Equipment slot tap, or null for the storage view. Both branches hide the info panel, open
	/// the inventory and select the equip tab.
	/// </summary>
	void ItemInfoView(CommonItem selectedItem)
	{
		if (selectedItem != null)
		{
			// The part comes from the slot's parent name after the ItemSlot_ prefix, so
			// ItemSlot_rarm gives rarm.
			var itemPart = selectedItem.GetItemObject().transform.parent.name.Substring("ItemSlot_".Length);

			// If the inventory item clicked earlier cannot go into this part, the open tooltips
			// are closed.
			if(_clickItem != null && _clickItem.GetItemData() != null)
			{
				if(!ItemUtil.IsEquipableItem(_hero._classType, _hero._armType, ItemUtil.GetPartType(itemPart) ,ItemUtil.GetItemType(_clickItem.GetItemData())))
				{
					CommonUi.TooltipClear();
					CommonUi._layerOffset = 5;
				}
			}
			CommonItem commonItem = new CommonItem();
			commonItem.SetItemData(new ItemData.Item());

			selectedItem.DeselectedItem();
			// An empty slot becomes a placeholder selection carrying only its part, so a following
			// equip targets this slot.
			if (selectedItem.IsEmpty())
			{
				commonItem.GetItemData()._part = itemPart;
                _selectItem = commonItem.GetItemData();
			}
			else if (_pageInvenGo.activeInHierarchy)
			{
                // With the inventory already open, a filled slot becomes the selection and a
                // left-side tooltip offers unequip, plus enhance when the shop page flag is set.
                _selectItem = selectedItem.GetItemData();
				commonItem.SetItemData(_selectItem);

                selectedItem.SelectedItem(false);
				CommonTooltip tooltip2 = new CommonTooltip();
				tooltip2.Init(_pageGo.transform.Find("Anchor/Tooltips").gameObject, CommonUi._tooltipLeftPos);

				if(TutorialGlobalData._activeShopPage)
				{
					tooltip2.SetFrameItemInfo(new CommonItemInfo(), selectedItem.GetItemData(), null, null
					                          , TextMacro.TextUI.Text_강화, TextMacro.TextUI.Text_해제
					                          , null, null, GoToBlacksmith, UnequipItem, null);
				}
				else
				{
					tooltip2.SetFrameItemInfo(new CommonItemInfo(), selectedItem.GetItemData(), null, null
					                          , null, TextMacro.TextUI.Text_해제
					                          , null, null, GoToBlacksmith, UnequipItem, null);
				}
				Pj1._soundMgr.AddSound("sfx_ui_touch_ver1");
			}

			// 창고를 눌러서 열린 경우에는 그 장비에 대한 부위만 열리게 하고, 장착을 통해 열렸으면 모든겄
			_pageGrowGo.SetActive(false);
			// The list is filtered by the placeholder's part. For an empty slot this is the
			// clicked part; for a filled slot selected in the open inventory it is that item's
			// part.
			ActiveInven(true, commonItem.GetItemData()._part);
			ButtonManager(_btnEquip_Off.name);
		}//창고만 클릭
		else
		{
            _selectItem = null;
			_pageGrowGo.SetActive(false);
			ActiveInven(true, null);
			ButtonManager(_btnEquip_Off.name);
		}
	}

	/// <summary>
	/// Equip button callback. The target part is the selected slot's part or, with no selection,
	/// the part ItemUtil.GetPart picks for this hero and item type. Message 29 is shown if the item
	/// does not fit that part, and message 30 if the hero's level is below the item's requirement.
	/// Otherwise the items and current final stats are saved and a hero_equip request is sent. The
	/// tooltip is uninitialised in every case.
	/// </summary>
	void EquipItem(CommonTooltip clickEquip)
	{
		Pj1._soundMgr.AddSound("sfx_block");
		ItemData.Item newItem = clickEquip.GetItemFrame().GetItem();

		Util.Assert(newItem != null);
		int needLv = ItemUtil.GetIntValue(newItem._code.ToString(), ItemUtil.DbAtrbBase.reqLv);
		string part = null;

		// An item with an empty part gets one from its type, because the equip response handler
		// reads _part from this same object.
		if (newItem._part == string.Empty)
		{
			newItem._part = ItemUtil.GetPart(ItemUtil.GetItemType(newItem));
		}
                    
		if (_selectItem != null && _selectItem._part != null)
		{
			part = _selectItem._part;
		}
		else//창고에서
		{
			part = ItemUtil.GetPart(_hero._id, _hero._armType, ItemUtil.GetItemType(newItem));
		}

		if (part.Length == 0 && ItemUtil.IsEquipableItem(_hero._classType, _hero._armType, ItemUtil.GetItemType(newItem)) == false
		    || part.Length > 0 && ItemUtil.IsEquipableItem(_hero._classType
		                                       , _hero._armType
		                                       , ItemUtil.GetPartType(part)
		                                       , ItemUtil.GetItemType(newItem)) == false)
		{
			CommonUi._basicMsgBox.Activate(null, 29);
		}
		else if (_hero._level < needLv)
		{
			CommonUi._basicMsgBox.Activate(null, 30);
		}
		else
		{
			// The item now in the target slot, possibly null, which EquipItemCallBack later looks
			// up in storage.
			_tempOldEquipItem = _equipItemDic[part].GetItemData();
			_tempNewEquipItem = newItem;
			_preEquipfinalStatDic = Formula.GetHtCoreFinalStat(_hero, null, true, true, true);
			Pj1.RequestWww("hero_equip", Protocol.HeroEquip.EquipItem(_hero, newItem, part), true);
		}
		clickEquip.Uninit();
	}

	/// <summary>
	/// Plays ActiveFx on the inventory slot showing the given item id, skipping empty slots.
	/// Nothing happens if no slot shows that id.
	/// </summary>
	void PlayActiveFx(uint itemId)
	{
		var enumerator = _commonItemList.GetEnumerator();
		while (enumerator.MoveNext())
		{
			if (enumerator.Current.Value.IsEmpty())
			{
				continue;
			}
			else if (enumerator.Current.Value.GetItemData()._id == itemId)
			{
				enumerator.Current.Value.ActiveFx();
				break;
			}
		}

	}

	/// <summary>
	/// Plays the equip effects after a successful request. The target equipment slot gets ActiveFx,
	/// the open inventory is rebuilt for that part, and then the storage slot now holding the
	/// replaced item gets ActiveFx. The rebuild has to come first so PlayActiveFx searches the
	/// refreshed slots.
	/// </summary>
	void EquipItemCallBack(ItemData.Item item)
	{
		ItemData.Item equipItem = item;
		Util.Assert(equipItem != null);
		int needLv = ItemUtil.GetIntValue(equipItem._code.ToString(), ItemUtil.DbAtrbBase.reqLv);
		string part = equipItem._part;

		Util.Assert(part != null, part);
		Util.Assert(_equipItemDic.ContainsKey(part), part);
		
		_equipItemDic[part].ActiveFx();

		if (_pageInvenGo.activeInHierarchy)
		{
			ActiveInven(true, part);
		}
		if(_tempOldEquipItem != null)
		{
			PlayActiveFx(_tempOldEquipItem._id);
		}

        // The selection is dropped once the equip has gone through.
        _selectItem = null;

	}

	/// <summary>
	/// Unequip button callback. When the stock is full, message 3 is shown and OnMsgBoxHandler
	/// receives the Stock tag. Otherwise the final stats are saved for SetStatUp, and a
	/// hero_unequip request is sent if the protocol produced one.
	/// </summary>
	void UnequipItem(CommonTooltip clickEquip)
	{
		Pj1._soundMgr.AddSound("sfx_block");
		
		if(GameData._itemData.IsFullStock())
		{
			CommonUi._basicMsgBox.Activate(OnMsgBoxHandler, 3, null, null, "Stock");
		}
		else
		{
			_preEquipfinalStatDic = Formula.GetHtCoreFinalStat(_hero, null, true, true, true);
			ItemData.Item item = clickEquip.GetItemFrame().GetItem();
			var xml = Protocol.HeroUnequip.UnequipItem(item);
			if (xml != null) Pj1.RequestWww("hero_unequip", xml, true);
			CommonUi.TooltipClear();
			CommonUi._layerOffset = 5;	
		}
	}

	/// <summary>
	/// On the second button with the Stock reason, switches the stage to StockPage2, records this
	/// page as the previous page, and hides the navigation list.
	/// </summary>
	void OnMsgBoxHandler(BasicMsgBox.Button btn, System.Object data1, System.Object data2)
	{
		if (btn == BasicMsgBox.Button.Button02)
		{
			string reason = data2 as string;
			if (reason == "Stock")
			{
				StockPage2 newPage = Pj1._gameMgr._stageMgr._curStage._pageTable["StockPage2"] as StockPage2;
				Pj1._gameMgr._stageMgr._curStage._curPage = newPage;
				newPage.Activate();
				
				UiUtil.PreviousPage = _pageGo;

				_heroNaviPage.Deactivate();
			}
		}
	}

	/// <summary>
	/// Maps a button index to a skill code. Index 1 takes the first leader skill and index 0 the
	/// first skill that is not a leader. With a list of leader 501 followed by magic 702, index 0
	/// gives 702. If no skill of the wanted kind is found, skillCode stays 0.
	/// </summary>
	void SkillInfoView(int index)
	{
		if (index >= _skillList.Count || _skillList[index]._id == 0) return;

		// 스킬 인덱스가 클릭한 영웅의 실제 스킬 인덱스와 다름.
		uint skillCode = 0;
		for (int i = 0; i < _skillList.Count; i++)
		{
			if (index == 1)
			{
				if (_skillList[i]._type == "leader")
				{
					skillCode = _skillList[i]._id;
					break;
				}
			}
			else
			{
				if (_skillList[i]._type != "leader")
				{
					skillCode = _skillList[i]._id;
					break;
				}
			}
		}
		ShowSkillInfo(skillCode);
	}

	/// <summary>
	/// Points the SkillInfo panel at a skill code. OnClick and Deactivate use the default 0 to
	/// reset it.
	/// </summary>
	void ShowSkillInfo(uint skillCode = 0)
	{
		GameObject skillInfoGo = _skillGo.transform.Find("SkillInfo").gameObject;
		UiUtil.SetSkillInfo(skillInfoGo, skillCode);
	}

	/// <summary>
	/// Enhance button callback. Takes the item from the tooltip when the tooltip's world x is
	/// positive, and otherwise from _selectItem.
	/// </summary>
	void GoToBlacksmith(CommonTooltip clickEquip)
	{
		if (clickEquip.GetTooltipGo().transform.position.x > 0)
		{
			ItemEnchantPage.ActiveSelectItemId = (int)clickEquip.GetItemFrame().GetItem()._id;
		}
		else
		{
			ItemEnchantPage.ActiveSelectItemId = (int)_selectItem._id;
		}

		// 최대 강화 아이템은 대장간으로 이동하지 않음
		ItemData.Item enchantItem = GameData.GetEqItemData((uint)ItemEnchantPage.ActiveSelectItemId);
		// An item at enhance level 13 or above stays on this page: message 5 is shown and the
		// enchant selection is reset to -1.
		if (enchantItem != null && enchantItem._level >= 13)
		{
			ItemEnchantPage.ActiveSelectItemId = -1;
			CommonUi._basicMsgBox.Activate(null, 5);
			return;
		}

		CommonUi.TooltipClear();
		CommonUi._layerOffset = 5;

		ShopBlacksmithPage newPage = Pj1._gameMgr._stageMgr._curStage._pageTable["ShopBlacksmithPage"] as ShopBlacksmithPage;
		Pj1._gameMgr._stageMgr._curStage._curPage = newPage;
		UiUtil.PreviousPage = _pageGo;

		_heroNaviPage.Deactivate();
		// The current hero and filter are stored as parameters so the next Activate of this page
		// restores them.
		_paramHeroCode = _hero._code;
		_paramFilterId = _heroNaviPage._heroNaviFilterPopup.GetFilterId();
		newPage.Activate();
	}

	/// <summary>
	/// Orders inventory items for one hero. Items the hero's class and arm type can use come first,
	/// then items whose required level is met, then by item type ascending, required level
	/// descending, grade descending, enhance level descending and id ascending. The boolean keys
	/// are negated because true compares above false, so negating puts true first.
	/// </summary>
	public class SortCanEquipList : IComparer<ItemData.Item>
	{
		HeroData.Hero _h;
		public SortCanEquipList(HeroData.Hero h)
		{
			_h = h;
		}

		int IComparer<ItemData.Item>.Compare(ItemData.Item d1, ItemData.Item d2)
		{
			int c = 0;
			//0.착용가능한 아이템
			bool canEquip1 = ItemUtil.IsEquipableItem(_h._classType, _h._armType, ItemUtil.GetItemType(d1));
			bool canEquip2 = ItemUtil.IsEquipableItem(_h._classType, _h._armType, ItemUtil.GetItemType(d2));
			c = -(canEquip1.CompareTo(canEquip2));
			if(c == 0)
			{
				//1.레벨 착용가능
				bool isCanUsable1 = (_h._level < ItemUtil.GetIntValue(d1._code.ToString(), ItemUtil.DbAtrbBase.reqLv))?false:true;
				bool isCanUsable2 = (_h._level < ItemUtil.GetIntValue(d2._code.ToString(), ItemUtil.DbAtrbBase.reqLv))?false:true;
				c = -(isCanUsable1.CompareTo(isCanUsable2));
				if(c == 0)
				{
					//2.장비 종류
					c = ItemUtil.GetItemType(d1).CompareTo(ItemUtil.GetItemType(d2));
					if(c == 0)
					{
						//3.아이템 레벨
						c =  -(ItemUtil.GetIntValue(d1._code.ToString(), ItemUtil.DbAtrbBase.reqLv)).CompareTo(ItemUtil.GetIntValue(d2._code.ToString(), ItemUtil.DbAtrbBase.reqLv));
						if(c == 0)
						{
							//4.아이템 등급
							c =  -d1._grade.CompareTo(d2._grade);
							if(c == 0)
							{
								//5.강화레벨
								c = -d1._level.CompareTo(d2._level);
								if(c == 0)
								{
									//6.아이디
									c = d1._id.CompareTo(d2._id);
								}
							}
						}
					}
				}
			}
			return c;
		}
	}
}
