/*
 * Runs the hero-dismissal panel inside ThessiaPage. A hero list (HeroNaviPage) chooses a hero, and
 * Draw shows its model, level, class, grade and exp cherry reward. The fire button passes
 * message-box checks and then sends a hero_delete request. The reply arrives as a HeroDeleteOutput
 * game event, which unequips the hero's items and fills the result popup. When that popup ends,
 * the hero is deleted from GameData and the panel redraws. ThessiaPage.PossibleBack stays false
 * from the confirmed request until the popup ends.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class HeroFirePage
{
    private bool _isActive;

    private GameObject _pageGo;
    private GameObject _heroNoneGo;
    private GameObject _heroSelectGo;
    private GameObject _heroGo;
    /// <summary>
    /// Owning page, used for NPC speech and to block closing while a dismissal is pending.
    /// </summary>
    private ThessiaPage _thessiaPage;

    /// <summary>
    /// Selected hero, or null when none; Draw, HeroFire and the reply handlers all read it.
    /// </summary>
    private HeroData.Hero _hero;
    private HeroNaviPage _heroNaviPage;
    private ItemExtractResultPopup _popupHeroFireResult;

    /// <summary>
    /// Exp cherries offered for dismissing _hero, computed from its level.
    /// </summary>
    private int _expCount;
    
    public void Init(ThessiaPage thessiaPage, GameObject go)
    {
        _thessiaPage = thessiaPage;
        _pageGo = go;

        _pageGo.SetActive(false);

        _heroNoneGo = _pageGo.transform.FindChild("Hero_None").gameObject;
        _heroSelectGo = _pageGo.transform.FindChild("Hero_Select").gameObject;
        _heroNoneGo.SetActive(false);
        _heroSelectGo.SetActive(false);

        _heroNaviPage = new HeroNaviPage();
        _heroNaviPage.Init(OnHeroNaviSelection, UiUtil.LayerName.UI_1_0);
        // The hero list sits one layer above the page so it draws over it.
        NGUITools.SetLayer(_heroNaviPage._pageGo, _pageGo.layer + 1);

        _popupHeroFireResult = new ItemExtractResultPopup();
        // The popup reports its end through OnHeroFireEnd, which finishes the local removal.
        _popupHeroFireResult.Init(_pageGo, OnHeroFireEnd);
    }

    public void Uninit()
    {
        _heroGo = null;

        _popupHeroFireResult.Uninit();
        _popupHeroFireResult = null;

        _heroNaviPage.Uninit();
        _heroNaviPage = null;

        _hero = null;
        _heroNoneGo = null;
        _pageGo = null;
    }

    public bool IsActive()
    {
        return _isActive;
    }

    public void Active()
    {
        _isActive = true;

        _heroNoneGo.transform.Find("Label_Cherry").GetComponent<UILabel>().text = CherryUtil.GetCherryName("exp");

        List<uint> heroCodeList = HeroNaviPage.GetTeamHeroCodeList(0);
        
        // Starts on filter id "0" and applies it at once, so the row marks are set before the
        // first Draw.
        _heroNaviPage.Activate(HeroNaviPage.GetFilterDataList(), 0u.ToString(), OnHeroNaviFilterSelection, false);
        OnHeroNaviFilterSelection("0");
        Draw();

        _pageGo.SetActive(true);

        // 말풍선
        string speach = TableData.GetStr("db_npc", "thessia_herofire_1", "text");
        _thessiaPage.SetSpeach(speach);
    }

    public void Deactive()
    {
        _isActive = false;

        // Leaving destroys the model outright, while Draw and OnHeroFireEnd give it back to the
        // pool.
        if (_heroGo != null) {
            GameObject.Destroy(_heroGo);
        }
        _heroGo = null;
        _hero = null;
        _expCount = 0;
        _heroNaviPage.Deactivate();

        _pageGo.SetActive(false);

        if (_popupHeroFireResult.IsActivate())
        {
            _popupHeroFireResult.Deactivate();
        }
    }

    public void Update()
    {
        if (!IsActive()) {
            return;
        }

        _heroNaviPage.Update();
    }

    /// <summary>
    /// Reacts only to HeroDeleteOutput, the reply to RequestHeroFire. While active it returns true
    /// for every event.
    /// </summary>
    public bool OnGameEvent(Pj1.GameEvent gameEvent, object eventData)
    {
        if (!IsActive()) {
            return false;
        }
        
        switch (gameEvent) {
            case Pj1.GameEvent.HeroDeleteOutput:
                RecieveHeroFire(eventData as XmlDocument);
                return true;
        }

        return true;
    }

    public void OnClick(GameObject uiObj)
    {
        if (!IsActive()) {
            return;
        }
        
        switch (uiObj.name){
        
            case "Bn_HeroFire":
                HeroFire();
                break;
        }
    }

    private void OnHeroNaviFilterSelection(string newFilterId)
    {
        // Rebuilds the rows in FuncSortHandler order, then decorates each row i using
        // heroCodeList[i].
        List<uint> heroCodeList = HeroNaviPage.GetFilteringHeroCodeList(newFilterId);
        _heroNaviPage.ResetHeroList(heroCodeList, true, FuncSortHandler);

        _heroNaviPage._heroNaviScrollList.UpdateCanSelect(-1, -1);

        // First pass: each hero that has no dispatch slot gets a deploy mark when GetUnit() is not
        // -1.
        for (int i = 0; i < _heroNaviPage._heroNaviScrollList._htHorScrollList._uiHeroList.Count; ++i)
        {
            uint heroCode = heroCodeList[i];
            if (GameData._heroData.GetHeroDataFromCode(heroCode)._dispatchSlotId == 0)
            {                
                HeroData.Hero hero = GameData._heroData.GetHeroDataFromCode(heroCode);
                bool isVewDeploy = (hero.GetUnit() != -1);

                HtHorScrollListItem uiHero = _heroNaviPage._heroNaviScrollList._htHorScrollList._uiHeroList[i];
                uiHero.SetDeploy(isVewDeploy);
            }
        }

        // Dispatch marks go on between the passes, so the expedition pass below can still clear
        // them.
        DispatchPage.MarkDispatchHero(_heroNaviPage, true);

        // Expedition members run last: they become unselectable and lose their deploy and dispatch
        // marks, overriding the earlier passes.
        for (int i = 0; i < _heroNaviPage._heroNaviScrollList._htHorScrollList._uiHeroList.Count; ++i)
        {
            uint heroCode = heroCodeList[i];
            HeroData.Hero hero = GameData._heroData.GetHeroDataFromCode(heroCode);
            bool isShowExpedition = GameData._expeditionData.IsMember(hero);
            HtHorScrollListItem uiHero = _heroNaviPage._heroNaviScrollList._htHorScrollList._uiHeroList[i];
            uiHero.SetExpedition(isShowExpedition);
            if (isShowExpedition)
            {
                uiHero.CanSelect = false;
                uiHero.SetDeploy(false);
                uiHero.SetDispatchMark(false);
            }
        }
    }

    /// <summary>
    /// Puts free heroes (no unit, no dispatch slot, not on an expedition) first. Because false
    /// sorts below true, the result is negated. For example, h1 free and h2 in a unit gives
    /// true.CompareTo(false) = 1, negated to -1, so h1 comes first. Two free or two busy heroes
    /// compare equal.
    /// </summary>
    private int FuncSortHandler(HeroData.Hero h1, HeroData.Hero h2)
    {
        int ret = 0;
        bool deployOff1 = ((h1.GetUnit() == -1) && (h1._dispatchSlotId == 0) && (!GameData._expeditionData.IsMember(h1)));
        bool deployOff2 = ((h2.GetUnit() == -1) && (h2._dispatchSlotId == 0) && (!GameData._expeditionData.IsMember(h2)));
        ret = -(deployOff1.CompareTo(deployOff2));
        return ret;
    }

    /// <summary>
    /// Index -1 keeps the previous _hero and recomputes its reward. With no hero at all, only the
    /// speech changes and Draw shows the empty panel.
    /// </summary>
    private void OnHeroNaviSelection(int index)
    {
        if (index != -1) {
            _hero = GameData._heroData.GetHeroDataFromCode(_heroNaviPage.GetSelectionHeroCode());
        }

        if (_hero != null) {
            _expCount = HtCore.Eval_exp_cherry_for_delete(_hero._level);
        }

        string speach = TableData.GetStr("db_npc", "thessia_herofire_2", "text");
        _thessiaPage.SetSpeach(speach);

        Draw();
    }

    /// <summary>
    /// With no hero, only Hero_None shows. Otherwise the old model goes back to the pool, and a new
    /// one is popped under hero_sample's parent, copying hero_sample's world position and local
    /// scale.
    /// </summary>
    private void Draw()
    {
        if (_hero == null) {
            _heroSelectGo.SetActive(false);
            _heroNoneGo.SetActive(true);
        }
        else {
            if (_heroGo != null) {
                Pj1._gameMgr.GiveBackHeroModel(_heroGo);
            }
            _heroGo = null;

            GameObject heroSampleGo = _heroSelectGo.transform.Find("Hero/Hero/hero_sample").gameObject;
            _heroGo = Pj1._gameMgr.PopHeroModel(heroSampleGo.transform.parent.gameObject, _hero._code.ToString());
            _heroGo.name = string.Format("hero_{0}", _hero._code);
            _heroGo.transform.position = heroSampleGo.transform.position;
            _heroGo.transform.localScale = heroSampleGo.transform.localScale;

            // 이름
            string heroName = string.Format("Lv {0} {1}",
                _hero._level,
                TableData.GetStr("db_hero", _hero._code.ToString(), "name")
                );

            // 클래스
            string heroClassSpriteName = Util.GetHeroClassSpriteName(_hero._classType);

            // 등급
            string heroGradeSpriteName = Util.GetHeroGradeSpriteName(_hero._code.ToString());

            _heroSelectGo.transform.Find("Hero/Label_LevelName").GetComponent<UILabel>().text = heroName;
            _heroSelectGo.transform.Find("Hero/Sprite_Class").GetComponent<UISprite>().spriteName = heroClassSpriteName;
            _heroSelectGo.transform.Find("Hero/Hero/Grade/Sprite_Grade").GetComponent<UISprite>().spriteName = heroGradeSpriteName;

            // The cherry title and ×count sit on two lines, e.g. a count of 12 ends with "×12".
            _heroSelectGo.transform.Find("Fire/Get_Cherry/Label_Value").GetComponent<UILabel>().text = string.Format("{0}\n×{1}", 
                TableData.GetStr("db_cherry", "exp", "title"),
                _expCount);
            
            _heroNoneGo.SetActive(false);
            _heroSelectGo.SetActive(true);
        }
    }

    /// <summary>
    /// Checks run in order. A hero in a unit is refused with message 25. A full item stock shows
    /// message 26 tagged "Stock". Otherwise message 84, filled with the hero name, asks for
    /// confirmation tagged "HeroFire". The tags return as customData02 in OnMsgBoxHandler.
    /// </summary>
    private void HeroFire()
    {
        if (_hero.GetUnit() != -1)
        {
            // 함대에 편성중인 영웅들은 은퇴할 수 없어요.
            CommonUi._basicMsgBox.Activate(null, 25, null);
            return;
        }

        // 해고하기
        if (GameData._itemData.IsFullStock()) {
            CommonUi._basicMsgBox.Activate(OnMsgBoxHandler, 26, null, null, "Stock");
            return;
        }
        
        string heroName = TableData.GetStr("db_hero", _hero._code.ToString(), "name");
        string[] strFormat = new string[1] {heroName};
        CommonUi._basicMsgBox.Activate(OnMsgBoxHandler, 84, strFormat, null, "HeroFire");
    }

    /// <summary>
    /// Only Button02 acts. "HeroFire" blocks the owner's close button and sends the request.
    /// "Stock" makes StockPage2 the current page, stores this page for going back, and hides the
    /// hero list.
    /// </summary>
    private void OnMsgBoxHandler(BasicMsgBox.Button button, object customData01, object customData02)
    {
        if (button == BasicMsgBox.Button.Button02) {
            string msgBoxType = customData02 as string;

            if (msgBoxType == "HeroFire") {
                _thessiaPage.PossibleBack = false;
                RequestHeroFire();
            }
            else if (msgBoxType == "Stock") {
                StockPage2 stockPage = Pj1._gameMgr._stageMgr._curStage._pageTable["StockPage2"] as StockPage2;
                stockPage.Activate();
                Pj1._gameMgr._stageMgr._curStage._curPage = stockPage;
                UiUtil.PreviousPage = _thessiaPage.GetPageGo();

                _heroNaviPage.Deactivate();
            }
        }
    }
    
    private void RequestHeroFire()
    {
        XmlDocument input = Protocol.HeroDelete.MakeInput(_hero._id.ToString());
        Pj1.RequestWww("hero_delete", input, true);
    }

    /// <summary>
    /// Unequips locally, builds the title from popup string 86 with the hero name, and fills the
    /// popup from the reply. The hero stays in GameData until OnHeroFireEnd.
    /// </summary>
    private void RecieveHeroFire(XmlDocument outputDoc)
    {
        // 영웅에 장비한 아이템들 모두 해제
        UnEquipItem();

        var str = string.Format(TableData.GetStr("db_popupString", "86", "text"), TableData.GetStr("db_hero", _hero._code.ToString(), "name"));
        // For Korean, a "\s[A/B]" marker picks A when the checked character has a final consonant
        // and B when it does not. Only the first of the three pairs found is replaced. Otherwise
        // only the two characters "\s" are removed, and the bracketed text stays.
        if (Pj1._languageCode == "ko" && str.Contains("\\s"))
        {
            int index = str.LastIndexOf("\\s");
            string sprName = str.Substring(index - 1 - 8, 1);
            // index is at the backslash, so index+3 holds the first choice and index+5 the second;
            // for "\s[을/를]" these are 을 and 를.
            string str01 = str.Substring(index + 3, 1);
            string str02 = str.Substring(index + 5, 1);
            if (Hangul.HasJongseong(sprName[0])) {
                if (str.Contains("\\s[을/를]"))
                {
                    str = str.Replace("\\s[을/를]", str01);
                }
                else if (str.Contains("\\s[은/는]"))
                {
                    str = str.Replace("\\s[은/는]", str01);
                }
                else if (str.Contains("\\s[이/가]"))
                {
                    str = str.Replace("\\s[이/가]", str01);
                }
            }
            else {
                if (str.Contains("\\s[을/를]"))
                {
                    str = str.Replace("\\s[을/를]", str02);
                }
                else if (str.Contains("\\s[은/는]"))
                {
                    str = str.Replace("\\s[은/는]", str02);
                }
                else if (str.Contains("\\s[이/가]"))
                {
                    str = str.Replace("\\s[이/가]", str02);
                }
            }
        }
        else
            str = str.Replace("\\s", string.Empty);

        _popupHeroFireResult.RecieveHeroFire(outputDoc, _hero._code);
        _popupHeroFireResult.SetTitle(str);
    }
    
    /// <summary>
    /// Runs when the popup ends. It removes the hero from GameData and from the list, reapplies the
    /// current filter so the marks match the shorter list, returns the model to the pool, draws the
    /// empty panel and allows closing again.
    /// </summary>
    private void OnHeroFireEnd()
    {
        GameData._heroData.DeleteHeroData(_hero);
        _heroNaviPage.RemoveHero(_hero._code);
        
        OnHeroNaviFilterSelection(_heroNaviPage.GetCurFilterId());

        _hero = null;
        Pj1._gameMgr.GiveBackHeroModel(_heroGo);
        _heroGo = null;

        Draw();
        
        _thessiaPage.PossibleBack = true;
    }

    /// <summary>
    /// Clears the owner of every equipped item whose _heroId is the dismissed hero's _id.
    /// </summary>
    private void UnEquipItem()
    {
        foreach (ItemData.Item item in GameData._itemData._eqItemDataList) {
            if (item._heroId == _hero._id) {
                item._heroId = 0;
            }
        }
    }
}
