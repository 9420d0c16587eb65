namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the pvp this week prize list call.
	/// </summary>
	public class PvpThisWeekReward
	{
		public static XmlDocument MakeInput ()
		{
			return Common.MakeInput ("pvp_this_week_prize_list");
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "pvp_this_week_prize_list_output", Pj1.GameEvent.PvpThisWeekRewardOutput);
		}
	}
}
