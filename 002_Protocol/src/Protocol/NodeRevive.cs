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
			if (Common.IsSuccess (outputDoc, "node_revive_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				HeroUpdate.SetHeroList (node["herolist"]);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.NodeReviveOutput, outputDoc);
			}
		}
	}
}
