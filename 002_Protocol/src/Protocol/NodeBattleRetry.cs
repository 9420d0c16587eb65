namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the node battle retry call.
	/// </summary>
	public class NodeBattleRetry
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "node_battle_retry_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.NodeBattleRetryOutput, outputDoc);
		}
	}
}
