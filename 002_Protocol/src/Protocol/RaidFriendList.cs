namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the raid friend list call.
	/// </summary>
	public class RaidFriendList
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "raid_friend_list_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.RaidFriendListOutput, outputDoc);
		}
	}
}
