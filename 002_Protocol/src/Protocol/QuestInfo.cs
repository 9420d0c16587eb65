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
			if (Common.IsSuccess (outputDoc, "quest_info_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.QuestInfoOutput, outputDoc);
		}
	}
}
