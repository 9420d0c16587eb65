namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the Thessia quest accept call.
	/// </summary>
	public class QuestThessiaAccept
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "quest_thessia_accept_output", Pj1.GameEvent.QuestThessiaAcceptOutput);
		}
	}
}
