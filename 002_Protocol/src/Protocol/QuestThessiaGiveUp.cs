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
			Common.RaiseIfSuccess (outputDoc, "quest_thessia_giveup_output", Pj1.GameEvent.QuestThessiaGiveUpOutput);
		}
	}
}
