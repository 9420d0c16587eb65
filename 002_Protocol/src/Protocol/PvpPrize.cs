namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the pvp prize call.
	/// </summary>
	public class PvpPrize
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "pvp_prize_output", Pj1.GameEvent.PvpPrizeOutput, "itemlist", ItemList.SetItemList);
		}
	}
}
