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
			if (Common.IsSuccess (outputDoc, "pvp_friend_info_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.PvpFriendInfoOutput, outputDoc);
		}
	}
}
