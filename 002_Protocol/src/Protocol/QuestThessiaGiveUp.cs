namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the Thessia quest give-up call.
	/// </summary>
	public class QuestThessiaGiveUp
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "quest_thessia_giveup_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.QuestThessiaGiveUpOutput, outputDoc);
		}
	}
}
