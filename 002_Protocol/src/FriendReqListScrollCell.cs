using UnityEngine;
using System.Xml;

/// <summary>
/// One row of the received friend requests: accepts or denies the request and, once the server
/// agrees, takes itself out of Friend's FRIEND_REQ list and the scroll.
/// </summary>
public class FriendReqListScrollCell : VerticalScrollCell
{
	public delegate void OnClickHandler();
	public delegate void OnDeleteHandler(VerticalScrollCell cell);

	public OnDeleteHandler _onDelteHandler;

	private GameObject _verItemGo;

	/// <summary>
	/// Index must be set first: it is the request's position in the FRIEND_REQ list.
	/// </summary>
	public void Init(GameObject scrollView, GameObject addCellItem, Friend.FriendData friendData, OnClickHandler clickHandler)
	{
		Data = friendData;

		_verItemGo = Util.AddUiObj(scrollView.transform.Find("scroll_view_item_parent").gameObject, addCellItem, true);
		width = _verItemGo.GetComponent<BoxCollider>().size.x;
		height = _verItemGo.GetComponent<BoxCollider>().size.y;
		Gap = Vector3.one * 8f;

		UITexture texture = _verItemGo.transform.Find("Sprite_Profile").GetComponent<UITexture>();
		Util.SetHeroThumb(texture, string.Format("thumb{0}", Util.GetThreeFiguresHeroPersonCodeStr(friendData._person_code.ToString(), true)), UIDrawCall.Clipping.AlphaClip);
		_verItemGo.transform.Find("Label_Name").GetComponent<UILabel>().text = string.Format("Lv{0}. {1}", friendData._level, friendData._sid);
		_verItemGo.transform.Find("Label_ConnectTime").GetComponent<UILabel>().text = string.Format(TableData.GetStr("db_text_ui", "text_recent_login", "text"), Util.GetTimeString(friendData._last_login_date));

		Active();
		_verItemGo.SetActive(true);

		Pj1._gameMgr.RegisterUiBtnOnClickHandler(this, OnClick);
		Pj1._gameMgr.RegisterGameEventHandler(this, OnGameEvent);
	}

	public override void Uninit()
	{
		base.Uninit();

		Pj1._gameMgr.UnregisterUiBtnOnClickHandler(this);
		Pj1._gameMgr.UnregisterGameEventHandler(this);
		_onDelteHandler = null;

		UnityEngine.Object.Destroy(_verItemGo);
		_verItemGo = null;
	}

	public override GameObject GetGameObject()
	{
		return _verItemGo;
	}

	/// <summary>
	/// Every row gets the accept and deny replies; only the row whose nid the reply names goes.
	/// </summary>
	public bool OnGameEvent(Pj1.GameEvent gameEvent, System.Object eventData)
	{
		if (!IsActive()) return false;

		string path;
		switch (gameEvent)
		{
			case Pj1.GameEvent.FriendAcceptOutput: path = "friend_accept/friend"; break;
			case Pj1.GameEvent.FriendDenyOutput: path = "friend_deny/friend"; break;
			default: return false;
		}

		XmlNode friendNode = (eventData as XmlDocument).DocumentElement.SelectSingleNode(path);
		Friend.FriendData friend = Data as Friend.FriendData;
		if (friendNode == null || friendNode.Attributes["nid"].Value != friend._nid) return false;

		// A new friend: the friend list is fetched again, which gives the new friend count.
		if (gameEvent == Pj1.GameEvent.FriendAcceptOutput)
		{
			Pj1.RequestWww("friend2_list", Protocol.FriendList.MakeInput(), true);
		}
		Friend.DeleteFriend(Friend.GetFriendIndex(friend, Friend.FRIEND_TYPE.FRIEND_REQ), Friend.FRIEND_TYPE.FRIEND_REQ);

		OnDeleteHandler deleteHandler = _onDelteHandler;
		Uninit();
		if (deleteHandler != null)
		{
			deleteHandler(this);
		}
		return true;
	}

	public void OnClick(GameObject uiObj)
	{
		if (!IsActive() || uiObj.transform.parent == null || uiObj.transform.parent.gameObject != _verItemGo) return;

		Friend.FriendData friend = Data as Friend.FriendData;

		switch (uiObj.name)
		{
			case "Bn_Accept":
				Pj1.RequestWww("friend_accept", Protocol.FriendAccept.MakeInput(friend._nid), true);
				break;

			case "Bn_Deny":
				Pj1.RequestWww("friend2_deny", Protocol.FriendDeny.MakeInput(friend._nid), true);
				break;

			case "Bn_UnitInfo":
				{
					FriendsPage friendsPage = Pj1._gameMgr._stageMgr._curStage._curPage as FriendsPage;
					CommonTooltip tooltip = new CommonTooltip();
					tooltip.Init(friendsPage._pageGo.transform.Find("Anchor/Tooltips").gameObject, CommonUi._tooltipRightPos, true, false);
					tooltip.SetFrame(new CommonUnit(), friend._nid, friend._sid, friend._level.ToString(), false, false, true);
					break;
				}
		}
	}
}
