using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// The client's state: what the protocol classes fill from the server's replies and the pages read.
/// </summary>
public class GameData
{
	public enum Cherry
	{
		Exp1,
		Exp2,
		Exp3,
		Vit,
		Int,
		Spr,
		Spd,
		Str,
	}

	public enum BtPlayMode
	{
		Manual,
		Auto,
	}

	public enum EventPrize_EventCode
	{
		HiveLoginPrize = 1,
	}

	public enum ExternalFriendInvitePlatform
	{
		Facebook = 1,
	}

	/// <summary>
	/// Stat names as the hero stats and cherry bonus attributes name them.
	/// </summary>
	public static readonly string[] kStatStrArray = { "str", "spd", "spr", "int", "vit" };

	public static string _wwwText = string.Empty;
	public static string _wwwError = string.Empty;
	// Given by member_login; every later input carries it (Protocol.Common).
	public static string _loginToken = string.Empty;
	public static float _xScale = 1f;
	public static float _yScale = 1f;

	public static UserData _userData;
	public static CashData _cashData;
	public static HeroData _heroData;
	public static TeamData _teamData;
	public static ItemData _itemData;
	public static PictureData _pictureData;
	public static BookData _bookData;
	public static ExpeditionData _expeditionData;
	public static DispatchData _dispatchData;
	public static WantedData _wantedData;
	public static DungeonData _dungeonData;
	public static MessageData _messageData;
	public static NotificationData _notificationData;
	public static LimitedSaleData _limitedSaleData;
	public static AttendanceData _attendanceData;
	public static EventData _eventData;
	public static List<EventPrize_EventCode> _eventPrize_EventCodeList;
	public static XmlNode _externalFriendInviteData;

	/// <summary>
	/// Starts empty, with the account and password hash stored at the last login.
	/// </summary>
	public static void Init()
	{
		ClearData();
		_userData._account = PlayerPrefs.GetString("account", string.Empty);
		_userData._sha1pwd = PlayerPrefs.GetString("sha1pwd", string.Empty);
	}

	public static void ClearData()
	{
		_userData = new UserData();
		_cashData = new CashData();
		_heroData = new HeroData();
		_teamData = new TeamData();
		_itemData = new ItemData();
		_pictureData = new PictureData();
		_bookData = new BookData();
		_expeditionData = new ExpeditionData();
		_dispatchData = new DispatchData();
		_wantedData = new WantedData();
		_dungeonData = new DungeonData();
		_messageData = new MessageData();
		_notificationData = new NotificationData();
		_limitedSaleData = new LimitedSaleData();
		_attendanceData = new AttendanceData();
		_eventData = new EventData();
		_eventPrize_EventCodeList = new List<EventPrize_EventCode>();
		_externalFriendInviteData = null;
		_loginToken = string.Empty;
	}

	public static void SetExternalFriendInviteData(XmlNode node)
	{
		_externalFriendInviteData = node;
	}

	/// <summary>
	/// The item the hero wears on that part, or null.
	/// </summary>
	public static ItemData.Item GetEqItemData(uint heroId, string part)
	{
		foreach (ItemData.Item item in _itemData._eqItemDataList)
		{
			if (item._heroId == heroId && item._part == part)
			{
				return item;
			}
		}
		return null;
	}

	public static ItemData.Item GetEqItemData(uint itemId)
	{
		foreach (ItemData.Item item in _itemData._eqItemDataList)
		{
			if (item._id == itemId)
			{
				return item;
			}
		}
		return null;
	}
}
