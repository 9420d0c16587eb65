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
			if (Common.IsSuccess (outputDoc, "pvp_last_week_prize_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				ItemList.SetItemList (node["itemlist"]);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.PvpLastWeekRewardOutput, outputDoc);
			}
		}
	}
}
