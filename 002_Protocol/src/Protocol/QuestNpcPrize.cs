namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the npc quest prize call.
	/// </summary>
	public class QuestNpcPrize
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaisePrizeIfSuccess (outputDoc, "quest_npc_prize_output", Pj1.GameEvent.QuestNpcPrizeOutput);
		}
	}
}
