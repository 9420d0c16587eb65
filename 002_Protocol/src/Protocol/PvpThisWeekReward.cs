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
			XmlDocument inputDoc = new XmlDocument ();
			Common.WriteInputHeader (inputDoc, "pvp_this_week_prize_list_input", true, true);

			return inputDoc;
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "pvp_this_week_prize_list_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.PvpThisWeekRewardOutput, outputDoc);
		}
	}
}
