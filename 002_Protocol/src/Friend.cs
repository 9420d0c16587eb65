using System.Collections.Generic;

/// <summary>
/// The friend lists that the friend replies fill: friends, received requests and search results,
/// with the friend count and friend point totals.
/// </summary>
public class Friend
{
	public enum FRIEND_TYPE
	{
		FRIEND,
		FRIEND_REQ,
		FRIEND_FIND,
	}

	public class FriendData
	{
		public string _nid;
		public string _sid;
		public int _person_code;
		public int _level;
		public string _last_login_date;
		public string _last_point_send;
		public bool _has_received_point;
	}

	// Seconds that must pass after a request list reply before FriendsPage asks for a new one.
	private const int kFreqRequestIntervalToPage = 300;

	public static int _curFriendCount = 0;
	public static int _maxFriendCount = 0;
	public static int _curFriendPoint = 0;
	public static int _maxFriendPoint = 0;

	public static bool IsNewFriendReq { get; set; }
	public static long LastRecieveTime { get; set; }

	private static Dictionary<FRIEND_TYPE, List<FriendData>> _friendListDic = new Dictionary<FRIEND_TYPE, List<FriendData>>()
	{
		{ FRIEND_TYPE.FRIEND, new List<FriendData>() },
		{ FRIEND_TYPE.FRIEND_REQ, new List<FriendData>() },
		{ FRIEND_TYPE.FRIEND_FIND, new List<FriendData>() },
	};

	public static List<FriendData> GetFriendList(FRIEND_TYPE type)
	{
		return _friendListDic[type];
	}

	public static int GetFriendCount(FRIEND_TYPE type)
	{
		return _friendListDic[type].Count;
	}

	/// <summary>
	/// Null for an index outside the list (-1 is a cell's unset index).
	/// </summary>
	public static FriendData GetFriendData(int index, FRIEND_TYPE type)
	{
		List<FriendData> list = _friendListDic[type];
		return (index >= 0 && index < list.Count) ? list[index] : null;
	}

	public static int GetFriendIndex(FriendData data, FRIEND_TYPE type)
	{
		return _friendListDic[type].IndexOf(data);
	}

	/// <summary>
	/// Returns the index the data was added at.
	/// </summary>
	public static int AddFriend(FriendData data, FRIEND_TYPE type)
	{
		_friendListDic[type].Add(data);
		return _friendListDic[type].Count - 1;
	}

	public static void DeleteFriend(int index, FRIEND_TYPE type)
	{
		List<FriendData> list = _friendListDic[type];
		if (index >= 0 && index < list.Count)
		{
			list.RemoveAt(index);
		}
	}

	public static void Clear(FRIEND_TYPE type)
	{
		_friendListDic[type].Clear();
	}

	public static bool IsFriend(string nid)
	{
		return IsInList(nid, FRIEND_TYPE.FRIEND);
	}

	public static bool IsFriend(int nid)
	{
		return IsInList(nid.ToString(), FRIEND_TYPE.FRIEND);
	}

	public static bool IsFriendReq(int nid)
	{
		return IsInList(nid.ToString(), FRIEND_TYPE.FRIEND_REQ);
	}

	private static bool IsInList(string nid, FRIEND_TYPE type)
	{
		foreach (FriendData data in _friendListDic[type])
		{
			if (data._nid == nid)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// FriendsPage asks again once its interval has passed since the last reply, any other page
	/// whenever any time has passed. A true result means the request was sent.
	/// </summary>
	public static bool CanRequestFreqList(string pageName)
	{
		int reqInterval = (pageName == "FriendsPage") ? kFreqRequestIntervalToPage : 0;

		if ((Util.GetUnixTimestampUtcNow(true) - LastRecieveTime) > reqInterval)
		{
			Pj1.RequestWww("friend2_request_list", Protocol.FriendRequestList.MakeInput(), true);
			return true;
		}
		return false;
	}
}
