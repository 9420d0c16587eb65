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
			if (Common.IsSuccess (outputDoc, "quest_npc_giveup_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.QuestNpcGiveUpOutput, outputDoc);
		}
	}
}
