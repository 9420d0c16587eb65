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
			Common.RaiseIfSuccess (outputDoc, "node_battle_retry_output", Pj1.GameEvent.NodeBattleRetryOutput);
		}
	}
}
