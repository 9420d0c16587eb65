namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the pvp last week prize call.
	/// </summary>
	public class PvpLastWeekReward
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "pvp_last_week_prize_output", Pj1.GameEvent.PvpLastWeekRewardOutput, "itemlist", ItemList.SetItemList);
		}
	}
}
