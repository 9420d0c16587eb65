namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the npc quest accept call.
	/// </summary>
	public class QuestNpcAccept
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "quest_npc_accept_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.QuestNpcAcceptOutput, outputDoc);
		}
	}
}
