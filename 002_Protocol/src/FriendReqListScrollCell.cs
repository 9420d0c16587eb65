using UnityEngine;
using System.Xml;

/// <summary>
/// One row of the received friend requests: accepts or denies the request and, once the server
/// agrees, takes itself out of Friend's FRIEND_REQ list and the scroll.
/// </summary>
public class FriendReqListScrollCell : FriendRowCell
{
	public delegate void OnClickHandler();

	/// <summary>
	/// Index must be set first: it is the request's position in the FRIEND_REQ list.
	/// </summary>
	public void Init(GameObject scrollView, GameObject addCellItem, Friend.FriendData friendData, OnClickHandler clickHandler)
	{
		Data = friendData;

		AddRow(scrollView, addCellItem);
		SetFriendLabels(friendData);

		Active();
		_verItemGo.SetActive(true);

		Pj1._gameMgr.RegisterUiBtnOnClickHandler(this, OnClick);
		Pj1._gameMgr.RegisterGameEventHandler(this, OnGameEvent);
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

		RemoveRow();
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
