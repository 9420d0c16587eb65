namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the node thief call.
	/// </summary>
	public class NodeThief
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "node_thief_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.NodeThiefOutput, outputDoc);
		}
	}
}
