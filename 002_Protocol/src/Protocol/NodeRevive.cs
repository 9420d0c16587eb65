namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the node hero revive call.
	/// </summary>
	public class NodeRevive
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "node_revive_output", Pj1.GameEvent.NodeReviveOutput, "herolist", HeroUpdate.SetHeroList);
		}
	}
}
