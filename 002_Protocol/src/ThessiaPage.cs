/*
 * Camp page for the Thessia NPC. It builds its UI on first Activate, shows an NPC speech balloon
 * and a tab row, and hosts HeroFirePage, passing update, click and game-event calls to it.
 * Deactivate ends with Uninit, so the UI is destroyed on leaving and rebuilt by the next Activate.
 */
using UnityEngine;

public class ThessiaPage : BasePage
{
    /// <summary>
    /// HeroFirePage clears this while a dismissal request is pending; Bn_Close does nothing until
    /// it is set again.
    /// </summary>
    private bool _possibleBack = true;

    private GameObject _pageGo;
    
    private GameObject _btnFireOn;
    private GameObject _btnFireOff;

    private HeroFirePage _heroFirePage;

    private Balloon _balloon;

    public bool PossibleBack
    {
        get { return _possibleBack; }
        set { _possibleBack = value; }
    }

    public override string GetPageName()
    {
        return "ThessiaPage";
    }

    public GameObject GetPageGo()
    {
        return _pageGo;
    }

    public override void Init()
    {
        base.Init();

        _pageGo = Util.AddUiPage(14, "UiPage/UI_ThessiaPage", true, true, true, true);
        _pageGo.SetActive(false);

        _btnFireOn = _pageGo.transform.Find("Anchor/Tab_Bn/Bn_Fire_On").gameObject;
        _btnFireOff = _pageGo.transform.Find("Anchor/Tab_Bn/Bn_Fire").gameObject;
        _pageGo.transform.FindChild("Anchor/NPC/Pop_Npc/NPC_thessia").gameObject.layer = _pageGo.layer + 1;

        _heroFirePage = new HeroFirePage();
        _heroFirePage.Init(this, _pageGo.transform.Find("Anchor/Page_HeroFire").gameObject);

        _balloon = _pageGo.transform.Find("Anchor/NPC/NPC_Talk").GetComponent<Balloon>();
        // The NPC and its balloon go one layer above the page so they draw over it.
        NGUITools.SetLayer(_pageGo.transform.Find("Anchor/NPC").gameObject, _pageGo.layer + 1);
    }

    public override void Uninit()
    {
        // Returns early when the page is not built, e.g. when it was already torn down.
        if (!_isInit) {
            return;
        }

        base.Uninit();


        _heroFirePage.Uninit();
        _heroFirePage = null;

        _btnFireOn = null;
        _btnFireOff = null;

        GameObject.Destroy(_pageGo);
        _pageGo = null;
    }

    public override void Activate()
    {
        if (!_isInit) {
            Init();
        }

        base.Activate();

        _heroFirePage.Active();

        _pageGo.SetActive(true);

        Pj1._dailyQuestMgr.GetDailyQuestUi().Activate(DailyQuestUi.DQUITYPE.THESSIA);
        CommonUi._topUiOfCampPage.Active(_pageGo.layer, TextMacro.TextUI.Text_테시아);
    }

    public override void Deactivate()
    {
        base.Deactivate();

        // The child page is only shut down when it is active.
        if (_heroFirePage.IsActive()) {
            _heroFirePage.Deactive();
        }
        
        _pageGo.SetActive(false);

        CommonUi._topUiOfCampPage.Deactive();
        Pj1._dailyQuestMgr.GetDailyQuestUi().Activate(DailyQuestUi.DQUITYPE.CAMP);

        Uninit();
    }

    public override void Update()
    {
        base.Update();
        
        _heroFirePage.Update();
    }

    public override bool OnGameEvent(Pj1.GameEvent gameEvent, object eventData)
    {
        if (!IsActive()) {
            return false;
        }

        bool ret = false;

        // The result is whatever HeroFirePage reports, so this page handles no events of its own.
        ret = _heroFirePage.OnGameEvent(gameEvent, eventData);

        return ret;
    }

    /// <summary>
    /// Page buttons are handled first. Then every click is passed to HeroFirePage, which ignores it
    /// while inactive and acts only on Bn_HeroFire.
    /// </summary>
    public override void OnClick(GameObject uiObj)
    {
        if (!IsActive()) {
            return;
        }
        
        switch (uiObj.name) {
            case "Bn_Close":
                if(PossibleBack)
                    Close();
                break;
            case "Bn_Fire":
                TabManager(uiObj);
                break;
            case "Bn_Help":
                CommonUi._basicMsgBox.AtiveHelp(BasicMsgBox.Page.테시아);
                break;
            case "Bn_Quest_Off":
                TabManager(uiObj);
                break;
        }

        _heroFirePage.OnClick(uiObj);
    }

    public override void Close()
    {
        SetNextPage("CampMainPage");
    }

    public void SetSpeach(string speach)
    {
        _balloon.SetSpeach(speach);
    }

    private void TabManager(GameObject uiObj)
    {
        // Clicking Bn_Fire, the unselected fire tab, shows Bn_Fire_On and opens the panel. Any
        // other object, such as Bn_Quest_Off, restores Bn_Fire and closes the panel.
        _btnFireOn.SetActive(uiObj == _btnFireOff);
        _btnFireOff.SetActive(uiObj != _btnFireOff);

        if (_btnFireOn.activeInHierarchy) {
            _heroFirePage.Active();
        }
        else {
            _heroFirePage.Deactive();
        }
    }
}
