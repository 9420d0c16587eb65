namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the Thessia quest prize call.
	/// </summary>
	public class QuestThessiaPrize
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaisePrizeIfSuccess (outputDoc, "quest_thessia_prize_output", Pj1.GameEvent.QuestThessiaPrizeOutput);
		}
	}
}
