namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the pvp friend info call.
	/// </summary>
	public class PvpFriendInfo
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "pvp_friend_info_output", Pj1.GameEvent.PvpFriendInfoOutput);
		}
	}
}
