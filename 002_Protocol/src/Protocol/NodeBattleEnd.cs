namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the node battle end call. The battle's init, user selection and result documents
	/// go along whole; listeners read the result from node_battle_end/battle_result of the reply.
	/// </summary>
	public class NodeBattleEnd
	{
		public static XmlDocument MakeInput (XmlDocument initDoc, XmlDocument userSelRtsDoc, XmlDocument resultDoc, bool isGiveup)
		{
			return Common.MakeBattleEndInput ("node_battle_end", initDoc, userSelRtsDoc, resultDoc, "giveup", isGiveup ? "1" : "0");
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "node_battle_end_output", Pj1.GameEvent.NodeBattleEndOutput, "herolist", HeroUpdate.SetHeroList);
		}
	}
}
