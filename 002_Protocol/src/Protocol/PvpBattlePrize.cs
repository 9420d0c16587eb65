namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the pvp battle prize call.
	/// </summary>
	public class PvpBattlePrize
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "pvp_battle_prize_output", Pj1.GameEvent.PvpBattlePrizeOutput, "itemlist", ItemList.SetItemList);
		}
	}
}
