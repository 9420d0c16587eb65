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
			if (Common.IsSuccess (outputDoc, "quest_thessia_accept_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.QuestThessiaAcceptOutput, outputDoc);
		}
	}
}
