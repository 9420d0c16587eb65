using UnityEngine;
using System.Xml;

/// <summary>
/// One row of the friend list: gives a friend point once a day, takes a point the friend sent,
/// shows the friend's team and info (FriendInfoPopup) and, after a confirm, breaks the friendship and takes the row out.
/// </summary>
public class FriendListScrollCell : FriendRowCell
{
	public delegate void OnTakeHandler();

	private OnTakeHandler _onTakeHandler;
	private bool _isTeamRequested;

	public void Init(GameObject scrollView, GameObject addCellItem, Friend.FriendData friendData, OnTakeHandler takeHandler)
	{
		_onTakeHandler = takeHandler;
		Data = friendData;
		Index = Friend.GetFriendIndex(friendData, Friend.FRIEND_TYPE.FRIEND);

		AddRow(scrollView, addCellItem);

		ReflashData();
		_verItemGo.SetActive(true);

		Pj1._gameMgr.RegisterUiBtnOnClickHandler(this, OnClick);
		Pj1._gameMgr.RegisterGameEventHandler(this, OnGameEvent);
	}

	public override void ReflashData()
	{
		Friend.FriendData friend = Data as Friend.FriendData;

		SetFriendLabels(friend);

		_verItemGo.transform.Find("Bn_Give").gameObject.SetActive(CanGivePoint(friend));
		_verItemGo.transform.Find("Bn_Take").gameObject.SetActive(friend._has_received_point);

		Active();
	}

	/// <summary>
	/// One point a friend a day: the last send must be before today.
	/// </summary>
	private static bool CanGivePoint(Friend.FriendData friend)
	{
		long lastSend;
		if (!long.TryParse(friend._last_point_send, out lastSend) || lastSend == 0)
		{
			return true;
		}
		return Util.GetDateTime(lastSend).Date < Util.GetDateTimeNow().Date;
	}

	public override void Uninit()
	{
		base.Uninit();
		_onTakeHandler = null;
	}

	public void OnClick(GameObject uiObj)
	{
		// Every row gets every click; a button counts only for the row that holds it.
		if (!IsActive() || uiObj.transform.parent == null || uiObj.transform.parent.gameObject != _verItemGo) return;

		Friend.FriendData friend = Data as Friend.FriendData;

		switch (uiObj.name)
		{
			case "Bn_Give":
				Pj1.RequestWww("friend2_point_give", Protocol.FriendPointGive.MakeInput(friend._nid), true);
				break;

			case "Bn_Take":
				Pj1.RequestWww("friend2_point_take", Protocol.FriendPointTake.MakeInput(friend._nid), true);
				friend._has_received_point = false;
				ReflashData();
				if (_onTakeHandler != null)
				{
					_onTakeHandler();
				}
				break;

			case "Bn_UnitInfo":
				_isTeamRequested = true;
				Pj1.RequestWww("friend_team", Protocol.FriendTeam.MakeInput(friend._nid), true);
				break;

			case "Bn_Delete":
				CommonUi._basicMsgBox.Activate(OnResultMsgBox, 45, new string[] { friend._sid }, "BreakFriend");
				break;
		}
	}

	/// <summary>
	/// The row that asked for the team opens the friend's info popup with the reply.
	/// </summary>
	public bool OnGameEvent(Pj1.GameEvent gameEvent, System.Object eventData)
	{
		if (gameEvent != Pj1.GameEvent.FriendTeamOutput || !_isTeamRequested) return false;

		_isTeamRequested = false;
		Friend.FriendData friend = Data as Friend.FriendData;
		FriendsPage friendsPage = Pj1._gameMgr._stageMgr._curStage._curPage as FriendsPage;
		friendsPage._friendInfoPopup.Activate(new PvPEnemyData() { _sid = friend._sid, _level = friend._level }, eventData as XmlNode);
		return true;
	}

	public void OnResultMsgBox(BasicMsgBox.Button button, object customData01, object customData02)
	{
		if (button == BasicMsgBox.Button.Button02 && customData01 as string == "BreakFriend" && _verItemGo != null)
		{
			Friend.FriendData friend = Data as Friend.FriendData;
			Pj1.RequestWww("friend2_break", Protocol.FriendBreak.MakeInput(friend._nid), true);

			// The row goes at once, as the reply only refreshes the count (FriendsList).
			Friend.DeleteFriend(Friend.GetFriendIndex(friend, Friend.FRIEND_TYPE.FRIEND), Friend.FRIEND_TYPE.FRIEND);
			Friend._curFriendCount = Friend.GetFriendCount(Friend.FRIEND_TYPE.FRIEND);

			RemoveRow();
		}
	}
}
