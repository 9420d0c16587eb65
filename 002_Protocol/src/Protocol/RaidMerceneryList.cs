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
			Common.RaiseIfSuccess (outputDoc, "raid_friend_recommend_list_output", Pj1.GameEvent.RaidMerceneryListOutput);
		}
	}
}
