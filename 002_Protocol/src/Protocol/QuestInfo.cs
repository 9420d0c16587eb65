namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the quest info call.
	/// </summary>
	public class QuestInfo
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "quest_info_output", Pj1.GameEvent.QuestInfoOutput);
		}
	}
}
