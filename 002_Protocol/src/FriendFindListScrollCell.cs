/*
 * Shows one player found by the friend search as a row in a vertical scroll list, and lets the
 * user send that player a friend request or open a unit tooltip. Init clones a row template,
 * stores the player in Friend's FRIEND_FIND list and keeps the returned position as Index. That
 * Index also becomes the row object's name, which is how OnClick tells which row a shared button
 * click belongs to. After a successful request for this row's player, the row's Animator is
 * enabled. LateUpdate then reads the clip length and Update counts time against it before calling
 * Uninit, which drops the data entry and reports the row to its owner.
 */
using UnityEngine;
using System;
using System.Xml;

public class FriendFindListScrollCell : VerticalScrollCell
{
    public delegate void OnClickHandler();
    public delegate void OnDeleteHandler(VerticalScrollCell cell);

    /// <summary>
    /// Set by the owning list; Uninit calls it only when the removal animation has run past its
    /// length, then clears it.
    /// </summary>
    public OnDeleteHandler _onDelteHandler;

    private OnClickHandler _onClickHandler;

    private GameObject _verItemGo;
    private Animator _ani;

    /// <summary>
    /// Length in seconds of the current animator state, refreshed in LateUpdate while the Animator
    /// is enabled; it stays 0 until then, which keeps Update from counting time.
    /// </summary>
    private float _aniTime = 0;
    /// <summary>
    /// Seconds accumulated since Update started timing the removal animation.
    /// </summary>
    private float _deltaTime = 0;

    private int _friendFindIndex = -1;

    public int GetFriendFindIndex()
    {
        return _friendFindIndex;
    }
    
    public override int Index
    {
        get
        {
            return base.Index;
        }
        // The setter writes to _verItemGo, so Index can only be assigned after Init has created
        // the row object.
        set
        {
            base.Index = value;
            _verItemGo.name = Index.ToString();
        }
    }

    public override System.Object Data
    {
        get
        {
            // Throws InvalidCastException if the stored value is not a Friend.FriendData.
            return (Friend.FriendData)base.Data;
        }
        set
        {
            base.Data = value;
        }
    }

    public void Init(GameObject scrollView, GameObject addCellItem, Friend.FriendData friendData, OnClickHandler clickHandler)
    {
        _onClickHandler = clickHandler;
        Data = friendData;

        // Rows go under the "scroll_view_item_parent" child when the scroll view has one, and
        // directly under the scroll view otherwise.
        if (scrollView.transform.Find("scroll_view_item_parent") != null)
        {
            _verItemGo = Util.AddUiObj(scrollView.transform.Find("scroll_view_item_parent").gameObject, addCellItem, true);
        }
        else
        {
            _verItemGo = Util.AddUiObj(scrollView, addCellItem, true);
        }

        // The cell's width and height come from the cloned item's BoxCollider size.
        width = _verItemGo.GetComponent<BoxCollider>().size.x;
        height = _verItemGo.GetComponent<BoxCollider>().size.y;

        // Spacing of 8 on every axis.
        Gap = Vector3.one * 8f;

        // AddFriend returns the position of the new FRIEND_FIND entry; every later data lookup,
        // the row's name and the click routing depend on this value.
        Index = Friend.AddFriend(friendData, Friend.FRIEND_TYPE.FRIEND_FIND);
        _verItemGo.name = Index.ToString();

        // Row content sits under the "friends_ani" node, whose Animator plays the removal
        // animation.
        _ani = _verItemGo.transform.Find("friends_ani").GetComponent<Animator>();
        ReflashData();
        _verItemGo.SetActive(true);

        Pj1._gameMgr.RegisterUiBtnOnClickHandler(this, OnClick);
        Pj1._gameMgr.RegisterGameEventHandler(this, OnGameEvent);
    }

    private void ReflashData()
    {
        // -1 marks a row with no FRIEND_FIND entry, so there is nothing to show.
        if (Index == -1) return;

        Friend.FriendData friend = Friend.GetFriendData(Index, Friend.FRIEND_TYPE.FRIEND_FIND);

        UITexture texture = _verItemGo.transform.Find("friends_ani/Sprite_Profile").GetComponent<UITexture>();
        string    name    = string.Format("thumb{0}", Util.GetThreeFiguresHeroPersonCodeStr(friend._person_code.ToString(), true));

        Util.SetHeroThumb(texture, name, UIDrawCall.Clipping.AlphaClip);
        // UV y from 0.35 to 1.0 crops the thumbnail to its upper 65 percent.
        Rect uvRect = texture.uvRect;
        uvRect.y = 0.35f;
        uvRect.height = 0.65f;
        texture.uvRect = uvRect;
        // For level 12 this gives "Lv12. " followed by the _sid value.
        string label = string.Format("Lv{0}. {1}", friend._level, friend._sid);
        _verItemGo.transform.Find("friends_ani/Label_Name").GetComponent<UILabel>().text = label;
        // The format string is "text_recent_login" from the "db_text_ui" table, filled with the
        // formatted last login time.
        _verItemGo.transform.Find("friends_ani/Label_ConnectTime").GetComponent<UILabel>().text = string.Format(TableData.GetStr("db_text_ui", "text_recent_login", "text"), Util.GetTimeString(friend._last_login_date));

        Active();
    }

    public override void Uninit()
    {
        // Handlers are removed first so no click or event reaches a row whose object is being
        // destroyed.
        Pj1._gameMgr.UnregisterUiBtnOnClickHandler(this);
        Pj1._gameMgr.UnregisterGameEventHandler(this);

        _onClickHandler = null;

        UnityEngine.Object.Destroy(_verItemGo);
        _verItemGo = null;

        // Removing the FRIEND_FIND entry keeps the stored list in step with the rows on screen.
        if(Index != -1)
        {
            Friend.DeleteFriend(Index, Friend.FRIEND_TYPE.FRIEND_FIND);
        }    

        // The owner is notified only when Uninit was reached through the finished removal
        // animation; a teardown with _deltaTime not past _aniTime skips the callback.
        if (_onDelteHandler != null && _deltaTime > _aniTime)
        {
            _onDelteHandler(this);
        }

        // Cleared so the callback cannot run a second time.
        _onDelteHandler = null;
    }
  
    public override void Update()
    {
        base.Update();

        // Time is counted only after LateUpdate has recorded a positive clip length. With a 0.5 s
        // clip at 60 fps, the total first exceeds 0.5 after about 31 frames, and the row then
        // tears itself down.
        if (_ani != null && _aniTime > 0f)
        {
            _deltaTime += Time.deltaTime;
            if (_deltaTime > _aniTime)
                Uninit();
        }
    }

    public override void LateUpdate()
    {
        base.LateUpdate();

        if (_ani != null && _ani.enabled)
        {
            // Reads the length of layer 0's current state on each frame the Animator is enabled,
            // so Update compares against the clip that is playing.
            _aniTime = _ani.GetCurrentAnimatorStateInfo(0).length;
        }
    }

    public override GameObject GetGameObject()
    {
        return _verItemGo;
    }

    public bool OnGameEvent(Pj1.GameEvent gameEvent, System.Object eventData)
    {
        //리스트를 비활성화 이후 아직 언네스트 되지 않아서 오류가 나던 문제점 수정
        if (!IsActive()) return false;

        switch (gameEvent)
        {
            //요청을 보낸 직후 삭제하기 위해서 이벤트 처리한다.
            case Pj1.GameEvent.FriendRequestOutput:
                {
                    XmlDocument outputDoc = eventData as XmlDocument;
                    XmlNode outputData = outputDoc.DocumentElement;

                    string result = outputData["result"].FirstChild.Value;

                    // Only a result of exactly "success" can start removal; a result containing
                    // "already_request" shows message 22 instead, and any other result shows
                    // nothing.
                    if (result == "success")
                    {
                        Friend.FriendData find = Friend.GetFriendData(Index, Friend.FRIEND_TYPE.FRIEND_FIND);

                        // Every row receives this event, so only the row whose player's nid
                        // matches the nid at friend_request/friend in the reply starts its removal
                        // animation.
                        if (find._nid == outputData.SelectSingleNode("friend_request/friend").Attributes["nid"].Value)
                        {
                            _isDelete = true;
                            _ani.enabled = true;
                        }
                    }
                    else if (result.Contains("already_request"))
                    {
                        CommonUi._basicMsgBox.Activate(null, 22);  //이미 친구 신청이 왔습니다. 요청 탭에서 확인해보세요.
                    }

                    // The event is reported as handled for any result, whether or not this row
                    // matched.
                    return true;
                }
        }

        return false;
    }

    public void OnClick(GameObject uiObj)
    {
        if (Index == -1) return;
        // All rows share one click handler, so a click is acted on only when the button's
        // grandparent is this row; for Index 3 that object must be named "3".
        if (uiObj.transform.parent.parent.name != Index.ToString()) return;

        switch (uiObj.name)
        {
            // 친구요청
            case "Bn_Request":
                {
                    // A request is allowed only below the limit: with 49 of 50 friends it is sent,
                    // and with 50 of 50 message 24 is shown.
                    if (Friend._curFriendCount < Friend._maxFriendCount)
                    {
                        Friend.FriendData findFriend = Friend.GetFriendData(Index, Friend.FRIEND_TYPE.FRIEND_FIND);

                        if (Friend.IsFriend(findFriend._nid))     //이미 친구라면 요청을 보내지 않는다.
                        {
                            CommonUi._basicMsgBox.Activate(null, 23);  //이미 친구 목록에 등록된 친구입니다.
                            break;
                        }

                        // The reply comes back as the FriendRequestOutput game event handled in
                        // OnGameEvent.
                        Pj1.RequestWww("friend2_request", Protocol.FriendRequest.MakeInput(findFriend._nid), true);
                    }
                    else
                    {
                        CommonUi._basicMsgBox.Activate(null, 24);  //친구 목록이 가득 차 있습니다.
                    }
                    break;
                }

            //유닛정보
            case "Bn_UnitInfo":
                {
                    Friend.FriendData friend = Friend.GetFriendData(Index, Friend.FRIEND_TYPE.FRIEND_FIND);

                    CommonTooltip tooltip = new CommonTooltip();

                    // The tooltip is placed under the "Tooltips" object found five levels above
                    // the row.
                    tooltip.Init(_verItemGo.transform.parent.parent.parent.parent.parent.Find("Tooltips").gameObject, CommonUi._tooltipRightPos, true, false);
                    tooltip.SetFrame(new CommonUnit(),friend._nid, friend._sid, friend._level.ToString(), false, false, true);                    
                    break;
                }
        }
    }
}
