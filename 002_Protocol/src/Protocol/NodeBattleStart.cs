namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the node battle call; node_battle_output and node_battle_start_output both
	/// come here, each with its own event.
	/// </summary>
	public class NodeBattleStart
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			string type = outputDoc.DocumentElement.Attributes.GetNamedItem ("type").Value;
			Common.RaiseIfSuccess (outputDoc, type == "node_battle_output" ? type : "node_battle_start_output", type == "node_battle_output" ? Pj1.GameEvent.NodeBattleOutput : Pj1.GameEvent.NodeBattleStartOutput);
		}
	}
}
