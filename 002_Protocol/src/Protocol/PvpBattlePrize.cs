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
			if (Common.IsSuccess (outputDoc, "pvp_battle_prize_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				ItemList.SetItemList (node["itemlist"]);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.PvpBattlePrizeOutput, outputDoc);
			}
		}
	}
}
