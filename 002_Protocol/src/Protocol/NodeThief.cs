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
			Common.RaiseIfSuccess (outputDoc, "node_thief_output", Pj1.GameEvent.NodeThiefOutput);
		}
	}
}
