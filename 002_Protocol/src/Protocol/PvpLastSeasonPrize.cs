namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the pvp last season prize call.
	/// </summary>
	public class PvpLastSeasonPrize
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "pvp_last_season_prize_output", Pj1.GameEvent.PvpLastSeasonPrizeOutput, "itemlist", ItemList.SetItemList);
		}
	}
}
