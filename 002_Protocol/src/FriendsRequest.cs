/*
 * Runs the friend-request tab, which lists incoming requests from Friend's FRIEND_REQ list in a
 * vertical scroll with name or recent-login sorting and a friend count label. Opening the tab
 * clears the new-request flag. When Friend.CanRequestFreqList refuses a new fetch for this page,
 * the tab redraws from the stored list at once; otherwise the rows appear when the
 * FriendRequestListOutput event arrives. Accept replies, and friend-list replies while the tab is
 * active, only refresh the count label. Init must run before the other methods, which use the tab
 * object and scroll it creates.
 */
using UnityEngine;
using System;
using System.Xml;

public class FriendsRequest
{
    /// <summary>
    /// Set by Active and cleared by Deactive; FriendsPage forwards updates, events and clicks here
    /// only while it is true.
    /// </summary>
    private bool _isActive = false;

    private GameObject _tabGo;
    private GameObject _requestScrollGo;
    
    private FriendsPage _friendsPage;

    private VerticalScroll _requestScroll;
    
    public void Init(FriendsPage friendsPage)
    {
        _friendsPage = friendsPage;

        _tabGo = _friendsPage._pageGo.transform.Find("Anchor/Tab_FriendsRequest").gameObject;
        _tabGo.SetActive(false);

        _requestScrollGo = _tabGo.transform.Find("RequestList/ScrollView").gameObject;
        _requestScroll = new VerticalScroll();
        _requestScroll.Init(_requestScrollGo);
    }

    public void Uninit()
    {
        _friendsPage = null;
        _tabGo = null;
    }

    public bool IsActive()
    {
        return _isActive;
    }

    public void SetActive(bool isAct)
    {
        if (isAct)
        {
            Active();
        }
        else
        {
            Deactive();
        }

        // Shows the "_On" request tab button while active and the "_Off" one otherwise.
        _friendsPage._pageGo.transform.Find("Anchor/Tab_Bn/Bn_ReqFriend_On").gameObject.SetActive(isAct);
        _friendsPage._pageGo.transform.Find("Anchor/Tab_Bn/Bn_ReqFriend_Off").gameObject.SetActive(!isAct);
    }

    public void Active()
    {
        _isActive = true;

        //요청탭에 들어오면 new 알림 띄우는것을 끊는다
        Friend.IsNewFriendReq = false;

        // CanRequestFreqList is checked with this page's name, "FriendsPage". When it returns
        // false, the stored list is shown, and null is passed because RequestListView reads only
        // Friend's data.
        if (!Friend.CanRequestFreqList(_friendsPage.GetPageName()))
        {
            //수락 요청이후 친구리스트를 갱신하지 않았기때문에 신규로 가져오지는 않고 가지고 있는 리스트를 보여준다
            RequestListView(null);
        }

        _tabGo.SetActive(_isActive);
    }

    public void Deactive()
    {
        _isActive = false;

        _tabGo.SetActive(_isActive);
        // Rows are cleared on hide so the next opening rebuilds them.
        _requestScroll.ClearItem(true);
    }

    public void Update()
    {
        if(_requestScroll != null) _requestScroll.Update();
    }

    public void LateUpdate()
    {
        if (_requestScroll != null) _requestScroll.LateUpdate();
    }

    public bool OnGameEvent(Pj1.GameEvent gameEvent, System.Object eventData)
    {
        switch (gameEvent)
        {
            //수락 이후 카운트 업뎃
            case Pj1.GameEvent.FriendAcceptOutput:
                {
                    FriendCountView();
                    return true;
                }

            //요청리스트는 추가가 목적
            case Pj1.GameEvent.FriendRequestListOutput:
                {
                    // Every reply rebuilds the rows and then sorts them by name.
                    RequestListView(eventData as XmlDocument);
                    Sort("Bn_Sort_Name_Off");
                    return true;
                }

            //삭제 후 카운트 업뎃
            case Pj1.GameEvent.FriendListOutput:
                {
                    // Only the count label is refreshed, and only while this tab is active; the
                    // event counts as handled either way.
                    if(IsActive())
                    {
                        FriendCountView();
                    }
                    
                    return true;
                }
        }

        return false;
    }

    public void OnClick(GameObject uiObj)
    {
        // Clicks are ignored while the tab is hidden.
        if (!IsActive()) return;

        switch (uiObj.name)
        {
            case "Bn_Sort_Name_Off":
            case "Bn_Sort_Connect_Off":
                {
                    Sort(uiObj.name);
                    break;
                }
        }
    }

    private void RequestListView(XmlDocument outputDoc)
    {
        // Rows are rebuilt from Friend's FRIEND_REQ list; outputDoc is not read.
        _requestScroll.ClearItem(true);

        for (int i = 0; i < Friend.GetFriendCount(Friend.FRIEND_TYPE.FRIEND_REQ); i++)
        {
            FriendReqListScrollCell cell = new FriendReqListScrollCell();
            GameObject addCellItem = _requestScrollGo.transform.Find("scroll_view_item_parent/Friend_Sample").gameObject;
            // Each row gets its position in FRIEND_REQ as Index before Init, and the scroll's
            // Repositioning as the handler passed to Init, so the list can be laid out again when
            // the row calls it.
            cell.Index = i;
            cell.Init(_requestScrollGo, addCellItem, Friend.GetFriendData(i, Friend.FRIEND_TYPE.FRIEND_REQ), _requestScroll.Repositioning);
            cell._onDelteHandler = _requestScroll.DeleteCell;
            _requestScroll.AddItem(cell);
        }

        // Layout is recalculated only when at least one row exists.
        if (_requestScroll.GetScrollDataCount() > 0)
        {
            _requestScroll.Repositioning();
        }

        // The notice label shows only when there are no requests.
        _tabGo.transform.Find("Label_Notice").gameObject.SetActive(_requestScroll.GetScrollDataCount() == 0);

        FriendCountView();
    }

    private void FriendCountView()
    {       
        // Same label as the friend list tab: with 12 of 50 friends, the friend text followed by "
        // 12/50".
        _tabGo.transform.Find("Label_FriendsCount").GetComponent<UILabel>().text = string.Format("{0} {1}/{2}",TextMacro.TextUI.Text_친구, Friend._curFriendCount, Friend._maxFriendCount);
    }

    private void Sort(string btnName)
    {
        // Same button swap as the friend list: the pressed "_Off" button gives way to its "_On"
        // partner, and the FRIEND_REQ rows are sorted with SortOption.이름순 or SortOption.최근접속.
        _tabGo.transform.Find("Bn_Sort_Name_On").gameObject.SetActive(btnName == "Bn_Sort_Name_Off");
        _tabGo.transform.Find("Bn_Sort_Name_Off").gameObject.SetActive(btnName != "Bn_Sort_Name_Off");
        _tabGo.transform.Find("Bn_Sort_Connect_On").gameObject.SetActive(btnName == "Bn_Sort_Connect_Off");
        _tabGo.transform.Find("Bn_Sort_Connect_Off").gameObject.SetActive(btnName != "Bn_Sort_Connect_Off");

        if (btnName == "Bn_Sort_Name_Off")
        {
            _requestScroll.Sort(Friend.FRIEND_TYPE.FRIEND_REQ, VerticalScroll.SortOption.이름순);
        }
        else if (btnName == "Bn_Sort_Connect_Off")
        {
            _requestScroll.Sort(Friend.FRIEND_TYPE.FRIEND_REQ, VerticalScroll.SortOption.최근접속);
        }
    }
}
