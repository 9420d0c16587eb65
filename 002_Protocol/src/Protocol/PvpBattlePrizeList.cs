namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the pvp battle prize list call.
	/// </summary>
	public class PvpBattlePrizeList
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "pvp_battle_prize_list_output", Pj1.GameEvent.PvpBattlePrizeListOutput);
		}
	}
}
