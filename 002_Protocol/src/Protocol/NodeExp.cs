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
			if (Common.IsSuccess (outputDoc, "node_exp_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				HeroUpdate.SetHeroList (node["herolist"]);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.NodeExpOutput, outputDoc);
			}
		}
	}
}
