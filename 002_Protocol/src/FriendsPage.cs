/*
 * Hosts the friends screen, with four tabs (list, find, request and invite) plus a friend info
 * popup, all built on one UI page object that each tab searches through _pageGo. Activate
 * initializes the page on first use, then simulates a click on the game-friend tab so the screen
 * always opens on the friend list. Frame updates, game events and clicks are forwarded to
 * whichever tabs report IsActive. ActiveTabPage switches tabs so that at most one is active at a
 * time.
 */
using UnityEngine;

public class FriendsPage : BasePage
{
    public GameObject _pageGo;

    // 친구 리스트
    private FriendsList _friendsList;
    // 친구 찾기
    private FriendsFind _friendsFind;
    // 요청 리스트
    private FriendsRequest _friendsRequest;
    // 초대하기
    private FriendsInvite _friendsInvite;    
    /// <summary>
    /// Built on the page root during Init.
    /// </summary>
    public FriendInfoPopup _friendInfoPopup;

    public override string GetPageName()
    {
        return "FriendsPage";
    }

    public override void Init()
    {
        base.Init();

        // The page object stays hidden until Activate.
        _pageGo = Util.AddUiPage(19, "UiPage/UI_FriendPage", true, true, true, true);
        _pageGo.SetActive(false);

        // Each tab receives this page so it can find its own root under _pageGo, so _pageGo must
        // exist before these Init calls.
        _friendsList = new FriendsList();
        _friendsList.Init(this);

        _friendsFind = new FriendsFind();
        _friendsFind.Init(this);

        _friendsRequest = new FriendsRequest();
        _friendsRequest.Init(this);

        _friendsInvite = new FriendsInvite();
        _friendsInvite.Init(this);

        _friendInfoPopup = new FriendInfoPopup();
        _friendInfoPopup.Init(_pageGo);
    }

    public override void Uninit()
    {
        if (!_isInit) return;

        base.Uninit();

        _friendsList.Uninit();
        _friendsList = null;

        _friendsFind.Uninit();
        _friendsFind = null;

        _friendsRequest.Uninit();
        _friendsRequest = null;

        // The invite tab is released only if it is still set.
        if(_friendsInvite != null)
        {
            _friendsInvite.Uninit();
            _friendsInvite = null;
        }
        _friendInfoPopup.Uninit();
        
        UnityEngine.Object.Destroy(_pageGo);
        _pageGo = null;
    }

    public override void Activate()
    {
        // The page is built lazily on the first Activate.
        if (!_isInit)
        {
            Init();
        }

        // The simulated tab click that follows goes through OnClick, which ignores clicks while
        // IsActive() is false, so it is placed after base.Activate; that click switches on the
        // friend list tab, which requests the list.
        base.Activate();

        //친구 탭을 기본으로 시작한다.
        OnClick(_pageGo.transform.Find("Anchor/Tab_Bn/Bn_GameFriend_Off").gameObject);

        _pageGo.SetActive(true);

        CommonUi._topUiOfCampPage.Active(_pageGo.layer, TextMacro.TextUI.Text_친구);
    }

    public override void Deactivate()
    {
        base.Deactivate();

        _pageGo.SetActive(false);

        CommonUi._topUiOfCampPage.Deactive();
        CommonUi._basicMsgBox.Deactivate();

        CommonUi.TooltipClear();
    }

    public override void Update()
    {
        // The page's own update runs only while the page is active, but each tab updates according
        // to its own flag.
        if (IsActive())
        {
            base.Update();
        }

        if (_friendsList.IsActive()) _friendsList.Update();
        if (_friendsFind.IsActive()) _friendsFind.Update();
        if (_friendsRequest.IsActive()) _friendsRequest.Update();
        if (_friendsInvite.IsActive()) _friendsInvite.Update();
    }

    public override void LateUpdate()
    {
        if (_friendsList.IsActive()) _friendsList.LateUpdate();
        if (_friendsFind.IsActive()) _friendsFind.LateUpdate();
        if (_friendsRequest.IsActive()) _friendsRequest.LateUpdate();
        if (_friendsInvite.IsActive()) _friendsInvite.LateUpdate();
    }

    public override bool OnGameEvent(Pj1.GameEvent gameEvent, System.Object eventData)
    {
        // Only the first active tab, checked in the order list, find, request, invite, gets the
        // event, and its result is returned.
        if(_friendsList.IsActive())
        {
            return _friendsList.OnGameEvent(gameEvent, eventData);
        }

        if(_friendsFind.IsActive())
        {
            return _friendsFind.OnGameEvent(gameEvent, eventData);
        }

        if(_friendsRequest.IsActive())
        {
            return _friendsRequest.OnGameEvent(gameEvent, eventData);
        }

        if(_friendsInvite.IsActive())
        {
            return _friendsInvite.OnGameEvent(gameEvent, eventData);
        }
       
        return false;
    }

    public override void OnClick(GameObject uiObj)
    {
        if (!IsActive()) return;

        switch (uiObj.name)
        {
            // Tab buttons are handled before the tabs see the click, so a newly activated tab also
            // receives this same click. "Bn_SNS_Friend_Off" matches no tab in ActiveTabPage, so it
            // switches all four off.
            case "Bn_Find_Off":
            case "Bn_GameFriend_Off":
            case "Bn_ReqFriend_Off":
            case "Bn_SNS_Friend_Off":
            case "Bn_SNS_Invite_Off":
                {
                    ActiveTabPage(uiObj);
                    break;
                }

            case "Bn_Close":
                {
                    Close();
                    break;
                }

            case "Bn_Help":
                {
                    CommonUi._basicMsgBox.AtiveHelp(BasicMsgBox.Page.친구);
                    break;
                }
        }

        // Every tab that is now active gets the click as well, including the one just switched on.
        if(_friendsList.IsActive())
        {
            _friendsList.OnClick(uiObj);
        }

        if(_friendsFind.IsActive())
        {
            _friendsFind.OnClick(uiObj);
        }

        if(_friendsRequest.IsActive())
        {
            _friendsRequest.OnClick(uiObj);
        }

        if(_friendsInvite.IsActive())
        {
            _friendsInvite.OnClick(uiObj);
        }
    }

    private void ActiveTabPage(GameObject uiObj)
    {
        // Each tab is switched on only when the button name matches it, and off otherwise.
        _friendsList.SetActive(uiObj.name == "Bn_GameFriend_Off");
        _friendsFind.SetActive(uiObj.name == "Bn_Find_Off");
        _friendsRequest.SetActive(uiObj.name == "Bn_ReqFriend_Off");
        _friendsInvite.SetActive(uiObj.name == "Bn_SNS_Invite_Off");
    }

    public override void Close()
    {
        CommonUi.TooltipClear();
        Deactivate();
        // Leaving the page hands control to "CampMainPage".
        SetNextPage("CampMainPage");
    }
}
