namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the npc quest give-up call.
	/// </summary>
	public class QuestNpcGiveUp
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "quest_npc_giveup_output", Pj1.GameEvent.QuestNpcGiveUpOutput);
		}
	}
}
