/*
 * Opening the tab logs in to Facebook if needed, then asks the Graph API for invitable friends.
 * OnFriendList turns the reply into one row per friend and stores each friend's info and row
 * object in static lists that code outside this instance can reach. It then starts the GameMgr
 * picture coroutine with the current request code. An invite click finds its row, sends the
 * request and remembers the friend's id; the reply marks that row invited or shows a message.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using Facebook.MiniJSON;

/// <summary>
/// The friends page tab that lists the player's Facebook friends and invites one through
/// external_friend_invite. GameMgr downloads the listed friends' pictures into the rows.
/// </summary>
public class FriendsInvite
{
	public class CellData
	{
		public Dictionary<string, object> _infoDict;
		public GameObject _go;
	}

	/// <summary>
	/// Null until a list reply arrives, and again after ClearData.
	/// </summary>
	public static List<object> _facebookFriendInfoList = null;
	public static List<CellData> _cellDataList = new List<CellData>();
	/// <summary>
	/// Set only between Init and Uninit, so the validity check can tell whether the tab still
	/// exists.
	/// </summary>
	public static GameObject _verticalScrollGo = null;

	// Raised for every new list, so picture downloads started for an older list stop.
	private static int _requestCode = 0;

	private bool _isActive = false;
	private GameObject _tabGo;
	private FriendsPage _friendsPage;
	private VerticalScroll _inviteScroll;
	private string _invitingId;

	/// <summary>
	/// Raising the code stops every code handed out earlier from matching. For example, a download
	/// started with code 3 sees 4 after a clear and stops.
	/// </summary>
	public static void ClearData()
	{
		_facebookFriendInfoList = null;
		_cellDataList.Clear();
		++_requestCode;
	}

	/// <summary>
	/// True only for the latest list's code, and only while the scroll exists.
	/// </summary>
	public static bool IsRequestSnsFriendsProfileImageValid(int requestCode)
	{
		return requestCode == _requestCode && _verticalScrollGo != null;
	}

	public void Init(FriendsPage friendsPage)
	{
		_friendsPage = friendsPage;

		_tabGo = _friendsPage._pageGo.transform.Find("Anchor/Tab_SNS_Invite").gameObject;
		_tabGo.SetActive(false);

		_verticalScrollGo = _tabGo.transform.Find("InviteList/ScrollView").gameObject;
		_inviteScroll = new VerticalScroll();
		_inviteScroll.Init(_verticalScrollGo);
	}

	public void Uninit()
	{
		ClearData();
		_inviteScroll.Uninit();
		_inviteScroll = null;
		_verticalScrollGo = null;
		_friendsPage = null;
		_tabGo = null;
	}

	public bool IsActive()
	{
		return _isActive;
	}

	public void SetActive(bool isAct)
	{
		_isActive = isAct;
		_tabGo.SetActive(isAct);

		if (isAct)
		{
			// The login callback requests the list whatever its result holds.
			if (FB.IsLoggedIn)
				RequestFriendList();
			else
				FB.Login("public_profile,user_friends", result => RequestFriendList());
		}
		else
		{
			ClearData();
			_inviteScroll.ClearItem(true);
		}

		_friendsPage._pageGo.transform.Find("Anchor/Tab_Bn/Bn_SNS_Invite_On").gameObject.SetActive(isAct);
		_friendsPage._pageGo.transform.Find("Anchor/Tab_Bn/Bn_SNS_Invite_Off").gameObject.SetActive(!isAct);
	}

	public void Update()
	{
		_inviteScroll.Update();
	}

	public void LateUpdate()
	{
		_inviteScroll.LateUpdate();
	}

	private void RequestFriendList()
	{
		FB.API("/me/invitable_friends?fields=id,name,picture", Facebook.HttpMethod.GET, OnFriendList);
	}

	/// <summary>
	/// Each friend becomes an info dictionary (id, name, profileImageURL) and a row.
	/// </summary>
	private void OnFriendList(FBResult result)
	{
		// A reply that arrives after the tab was closed is dropped.
		if (!_isActive) return;

		// Clearing first keeps a second reply from adding rows twice and invalidates older
		// downloads.
		ClearData();
		_inviteScroll.ClearItem(true);

		Dictionary<string, object> resultDict = Json.Deserialize(result.Text) as Dictionary<string, object>;
		_facebookFriendInfoList = new List<object>();
		// With no "data" the list stays empty and the notice label shows.
		if (resultDict != null && resultDict.ContainsKey("data"))
		{
			GameObject sample = _verticalScrollGo.transform.Find("scroll_view_item_parent/Friend_Sample").gameObject;
			foreach (object o in resultDict["data"] as List<object>)
			{
				Dictionary<string, object> friend = o as Dictionary<string, object>;
				Dictionary<string, object> info = new Dictionary<string, object>();
				info["id"] = friend["id"];
				info["name"] = friend["name"];
				// A friend without a picture gets no profileImageURL key.
				if (friend.ContainsKey("picture"))
				{
					Dictionary<string, object> picture = (friend["picture"] as Dictionary<string, object>)["data"] as Dictionary<string, object>;
					info["profileImageURL"] = picture["url"];
				}

				FriendInviteListScrollCell cell = new FriendInviteListScrollCell();
				// The index is the count before adding, so rows are numbered 0, 1, 2 in the same
				// order as _facebookFriendInfoList.
				cell.Init(_verticalScrollGo, sample, _facebookFriendInfoList.Count, info);
				_inviteScroll.AddItem(cell);
				_facebookFriendInfoList.Add(info);
				_cellDataList.Add(new CellData() { _infoDict = info, _go = cell.GetGameObject() });
			}
		}

		_inviteScroll.Repositioning();
		_tabGo.transform.Find("Label_Notice").gameObject.SetActive(_facebookFriendInfoList.Count == 0);

		Pj1._gameMgr.StartCoroutine("RequestSnsFriendsProfileImage", _requestCode);
	}

	public bool OnGameEvent(Pj1.GameEvent gameEvent, System.Object eventData)
	{
		if (gameEvent != Pj1.GameEvent.ExternalFriendInviteOutput) return false;

		// "daily_invite_limit" shows message 46 and any other non-success result shows 49.
		string result = (eventData as XmlNode)["result"].FirstChild.Value;
		if (result == "success")
		{
			// Every row whose id matches the remembered one hides its button.
			for (int i = 0; i < _inviteScroll.GetScrollDataCount(); i++)
			{
				FriendInviteListScrollCell cell = _inviteScroll.GetScrollData(i) as FriendInviteListScrollCell;
				if ((cell.Data as Dictionary<string, object>)["id"] as string == _invitingId)
				{
					cell.SetInvited();
				}
			}
		}
		else
		{
			CommonUi._basicMsgBox.Activate(null, result == "daily_invite_limit" ? 46 : 49);
		}
		// Cleared on success and on failure alike.
		_invitingId = null;
		return true;
	}

	public void OnClick(GameObject uiObj)
	{
		if (!IsActive() || uiObj.name != "Bn_Invite") return;

		for (int i = 0; i < _cellDataList.Count; i++)
		{
			// The button's parent must be the row object itself; a button in no listed row sends
			// nothing.
			if (uiObj.transform.parent.gameObject == _cellDataList[i]._go)
			{
				_invitingId = _cellDataList[i]._infoDict["id"] as string;
				Pj1.RequestWww("external_friend_invite", Protocol.ExternalFriendInvite.MakeInput(GameData.ExternalFriendInvitePlatform.Facebook, _invitingId), true);
				break;
			}
		}
	}
}
