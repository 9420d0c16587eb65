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
			if (Common.IsSuccess (outputDoc, "pvp_battle_prize_list_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.PvpBattlePrizeListOutput, outputDoc);
		}
	}
}
