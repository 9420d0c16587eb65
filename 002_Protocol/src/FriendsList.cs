/*
 * Runs the game-friend tab of the friends page. When shown, it asks the server for the friend
 * list, and once the FriendListOutput event arrives it fills a vertical scroll with one
 * FriendListScrollCell per entry in Friend's FRIEND list. While building rows it counts friends
 * who have a point waiting to be taken; each single take lowers that count through TakeHandler,
 * and the accept-all button is shown only while the count is above zero. Friend point take and
 * give replies update the shared friend point values and the top bar, and a give reply also
 * redraws the matching row. Init must run before any other call, because every method works on the
 * tab object and scroll it creates.
 */
using UnityEngine;
using System;
using System.Xml;

public class FriendsList
{
    /// <summary>
    /// Set by Active and cleared by Deactive; OnClick ignores input while it is false, and
    /// FriendsPage uses it to decide which tab gets updates, events and clicks.
    /// </summary>
    private bool _isActive = false;
    private float _dt = 0;
    private float _aniTime = 0f;

    private GameObject _tabGo;
    private GameObject _friendScrollGo;

    /// <summary>
    /// Owning page; the tab root and the tab buttons are looked up under its _pageGo.
    /// </summary>
    private FriendsPage _friendsPage;

    //친구 View
    private VerticalScroll _friendScroll;
    //받을 포인트가 있는 친구 카운트
    private int hasRecievePointCount;

    /// <summary>
    /// The tab starts hidden and becomes visible only through SetActive(true).
    /// </summary>
    public void Init(FriendsPage friendsPage)
    {
        _friendsPage = friendsPage;

        _tabGo = _friendsPage._pageGo.transform.Find("Anchor/Tab_FriendsList").gameObject;
        _tabGo.SetActive(false);

        _friendScrollGo = _tabGo.transform.Find("FriendsList/Scroll_View").gameObject;
        _friendScroll = new VerticalScroll();
        _friendScroll.Init(_friendScrollGo);
    }

    public void Uninit()
    {
        _friendsPage = null;

        _friendScroll.Uninit();
        _friendScroll = null;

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

        // Activating shows the "_On" tab button and hides the "_Off" one; deactivating does the
        // reverse.
        _friendsPage._pageGo.transform.Find("Anchor/Tab_Bn/Bn_GameFriend_On").gameObject.SetActive(isAct);
        _friendsPage._pageGo.transform.Find("Anchor/Tab_Bn/Bn_GameFriend_Off").gameObject.SetActive(!isAct);
    }

    /// <summary>
    /// Rows are not built here: the list is requested, and the rows are filled when
    /// FriendListOutput arrives, so the tab stays empty until then because Deactive cleared it.
    /// </summary>
    public void Active()
    {
        _isActive = true;
        //친구 목록을 요청한다.
        Pj1.RequestWww("friend2_list", Protocol.FriendList.MakeInput(), true);
        _tabGo.SetActive(_isActive);
    }

    public void Deactive()
    {
        _isActive = false;

        _tabGo.SetActive(_isActive);
        // Clearing the rows on hide makes the next Active rebuild them from fresh server data.
        _friendScroll.ClearItem(true);
    }

    public void Update()
    {
        if (_friendScroll != null) _friendScroll.Update();
    }

    public void LateUpdate()
    {
        if (_friendScroll != null) _friendScroll.LateUpdate();
    }

    public bool OnGameEvent(Pj1.GameEvent gameEvent, System.Object eventData)
    {
        switch (gameEvent)
        {
            // This event is consumed without any action.
            case Pj1.GameEvent.AnimationTimeSecPass:
                {
                    return true;
                }

            case Pj1.GameEvent.FriendListOutput:
                {
                    RecieveFriendsList(eventData as XmlDocument);
                    // After every rebuild the list is sorted by name, and the name sort button is
                    // shown as selected.
                    Sort("Bn_Sort_Name_Off");
                    return true;
                }

            case Pj1.GameEvent.FriendPointTakeOutput:
                {
                    RecieveFriendPoint(eventData as XmlDocument);
                    return true;
                }

            case Pj1.GameEvent.FriendPointGiveOutput:
                {
                    RecieveGivePoint(eventData as XmlDocument);
                    return true;
                }

            case Pj1.GameEvent.FriendBreakOutput:
            {
                // A removed friendship only changes the count label here.
                FriendCountView();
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
            // Only the "_Off" sort buttons are handled; the visible "_On" button of the current
            // order does nothing.
            case "Bn_Sort_Name_Off":
            case "Bn_Sort_Connect_Off":
                {
                    Sort(uiObj.name);
                    break;
                }
            case "Bn_All_Accept":
                {
                    AllAccept();
                    break;
                }                        
        }
    }

    //친구 목록을 가져왔을때
    private void RecieveFriendsList(XmlDocument outputDoc)
    {
        // Rows are rebuilt from Friend's FRIEND list rather than from outputDoc, and the pending
        // point counter restarts at 0.
        _friendScroll.ClearItem(true);
        hasRecievePointCount = 0;

        for (int i = 0; i < Friend.GetFriendList(Friend.FRIEND_TYPE.FRIEND).Count; i++)
        {
            Friend.FriendData friendData = Friend.GetFriendData(i, Friend.FRIEND_TYPE.FRIEND);
            
            if (friendData._has_received_point)
            {
                hasRecievePointCount++;
            }

            FriendListScrollCell cell = new FriendListScrollCell();
            // Each row clones the "Friend_Sample" template under the scroll's item parent.
            GameObject addCellItem = _friendScrollGo.transform.Find("scroll_view_item_parent/Friend_Sample").gameObject;

            // Each row gets TakeHandler for a single point take and the scroll's DeleteCell as its
            // delete callback.
            cell.Init(_friendScrollGo, addCellItem, friendData, TakeHandler);
            cell._onDelteHandler = _friendScroll.DeleteCell;
            _friendScroll.AddItem(cell);
        }
        
        CheckAllTakeView();

        // Layout is recalculated only when there is at least one friend.
        if(Friend.GetFriendList(Friend.FRIEND_TYPE.FRIEND).Count > 0)
        {
            _friendScroll.Repositioning();
        }

        FriendCountView();
    }

    private void TakeHandler()
    {
        // With 3 pending points, one take leaves 2 and the button stays; taking the last one hides
        // it.
        hasRecievePointCount--;
        CheckAllTakeView();
    }

    private void CheckAllTakeView()
    {
        _tabGo.transform.Find("FriendsList/Bn_All_Accept").gameObject.SetActive(hasRecievePointCount > 0);
        // The notice label is shown only when the player has no friends.
        _tabGo.transform.Find("Label_Notice").gameObject.SetActive(Friend._curFriendCount == 0);
    }

    private void FriendCountView()
    {
        // With 12 of 50 friends this shows the friend label text followed by " 12/50".
        _tabGo.transform.Find("Label_FriendsCount").GetComponent<UILabel>().text = string.Format("{0} {1}/{2}", TextMacro.TextUI.Text_친구, Friend._curFriendCount, Friend._maxFriendCount);
        _tabGo.transform.Find("Label_Notice").gameObject.SetActive(Friend._curFriendCount == 0);
    }

    private void Sort(string btnName)
    {
        // The pressed "_Off" button is swapped for its "_On" partner, and the other pair goes back
        // to "_Off". For "Bn_Sort_Connect_Off", Connect_On and Name_Off become visible and the
        // list is sorted with SortOption.최근접속. Any other name shows both "_Off" buttons and leaves
        // the order unchanged.
        _tabGo.transform.Find("Bn_Sort_Name_On").gameObject.SetActive(btnName == "Bn_Sort_Name_Off");
        _tabGo.transform.Find("Bn_Sort_Name_Off").gameObject.SetActive(btnName != "Bn_Sort_Name_Off");
        _tabGo.transform.Find("Bn_Sort_Connect_On").gameObject.SetActive(btnName == "Bn_Sort_Connect_Off");
        _tabGo.transform.Find("Bn_Sort_Connect_Off").gameObject.SetActive(btnName != "Bn_Sort_Connect_Off");

        if (btnName == "Bn_Sort_Name_Off")
        {
            _friendScroll.Sort(Friend.FRIEND_TYPE.FRIEND, VerticalScroll.SortOption.이름순);
        }
        else if (btnName == "Bn_Sort_Connect_Off")
        {
            _friendScroll.Sort(Friend.FRIEND_TYPE.FRIEND, VerticalScroll.SortOption.최근접속);
        }
    }

    private void RecieveFriendPoint(XmlDocument outputDoc)
    {
        XmlNode outputData = outputDoc.DocumentElement;

        XmlNode friendPointNode = outputData.SelectSingleNode("user/friend_point");

        // The cur and max attributes must be integer strings, because Convert.ToInt32 throws
        // otherwise.
        Friend._curFriendPoint = System.Convert.ToInt32(friendPointNode.Attributes["cur"].Value);
        Friend._maxFriendPoint = System.Convert.ToInt32(friendPointNode.Attributes["max"].Value);

        CommonUi._topUiOfCampPage.UpdateFriendPoint(Friend._curFriendPoint);
    }

    private void RecieveGivePoint(XmlDocument outputDoc)
    {
        XmlNode outputData = outputDoc.DocumentElement;

        XmlNode friendPointNode = outputData.SelectSingleNode("user/friend_point");

        // Same point update as RecieveFriendPoint.
        Friend._curFriendPoint = System.Convert.ToInt32(friendPointNode.Attributes["cur"].Value);
        Friend._maxFriendPoint = System.Convert.ToInt32(friendPointNode.Attributes["max"].Value);

        CommonUi._topUiOfCampPage.UpdateFriendPoint(Friend._curFriendPoint);

        XmlNode friendGiveNode = outputData.SelectSingleNode("friend_point_give/friend");

        string nid = friendGiveNode.Attributes["nid"].Value;
        string lastPointSend = friendGiveNode.Attributes["last_point_send"].Value;

        // Only the first row whose friend's nid matches gets the new last_point_send and is
        // redrawn; if no row matches, nothing changes.
        for(int i = 0; i< _friendScroll.GetScrollDataCount(); i++)
        {
            Friend.FriendData friend = Friend.GetFriendData(_friendScroll.GetScrollData(i).Index, Friend.FRIEND_TYPE.FRIEND);
            if (friend._nid ==  nid)
            {
                friend._last_point_send = lastPointSend;
                _friendScroll.GetScrollData(i).ReflashData();
                break;
            }            
        }
    }

    private void AllAccept()
    {
        // An empty string is passed instead of a single friend's identifier, and the rows are
        // updated locally right away instead of waiting for the reply.
        Pj1.RequestWww("friend2_point_take", Protocol.FriendPointTake.MakeInput(string.Empty), true);
       
        for (int i = 0; i < _friendScroll.GetScrollDataCount(); i++)
        {
            FriendListScrollCell friendScrollCell = _friendScroll.GetScrollData(i) as FriendListScrollCell;
            Friend.FriendData friend = Friend.GetFriendData(_friendScroll.GetScrollData(i).Index, Friend.FRIEND_TYPE.FRIEND);

            // Rows with a pending point are marked as taken and redrawn; the others are left as
            // they are.
            if (friend._has_received_point)
            {
                friend._has_received_point = false;
                friendScrollCell.ReflashData();
            }
        }

        // Resetting the counter to 0 hides the accept-all button.
        hasRecievePointCount = 0;
        CheckAllTakeView();
    }
}
