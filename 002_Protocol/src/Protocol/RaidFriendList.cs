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
			Common.RaiseIfSuccess (outputDoc, "raid_friend_list_output", Pj1.GameEvent.RaidFriendListOutput);
		}
	}
}
