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
			Common.RaiseIfSuccess (outputDoc, "quest_npc_accept_output", Pj1.GameEvent.QuestNpcAcceptOutput);
		}
	}
}
