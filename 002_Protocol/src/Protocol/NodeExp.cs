namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the node hero experience call.
	/// </summary>
	public class NodeExp
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "node_exp_output", Pj1.GameEvent.NodeExpOutput, "herolist", HeroUpdate.SetHeroList);
		}
	}
}
