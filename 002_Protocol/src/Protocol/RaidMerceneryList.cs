namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the raid mercenary list call.
	/// </summary>
	public class RaidMerceneryList
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "raid_friend_recommend_list_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.RaidMerceneryListOutput, outputDoc);
		}
	}
}
