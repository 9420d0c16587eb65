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
			if (Common.IsSuccess (outputDoc, "pvp_prize_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				ItemList.SetItemList (node["itemlist"]);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.PvpPrizeOutput, outputDoc);
			}
		}
	}
}
