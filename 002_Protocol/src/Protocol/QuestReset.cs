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
			Common.RaiseIfSuccess (outputDoc, "quest_reset_output", Pj1.GameEvent.QuestInfoOutput);
		}
	}
}
