namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the quest reset call. The new quests come as quest info.
	/// </summary>
	public class QuestReset
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "quest_reset_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.QuestInfoOutput, outputDoc);
		}
	}
}
