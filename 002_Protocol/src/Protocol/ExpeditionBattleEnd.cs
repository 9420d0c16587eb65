namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the expedition battle end call. The battle's init, user selection and result documents
	/// go along whole; listeners read the result from node_battle_end/battle_result of the reply.
	/// </summary>
	public class ExpeditionBattleEnd
	{
		// Set when the battle start is requested, so the end refers to the same stage.
		public static int StageId;

		public static XmlDocument MakeInput (XmlDocument initDoc, XmlDocument userSelRtsDoc, XmlDocument resultDoc, bool isGiveup)
		{
			return Common.MakeBattleEndInput ("expedition_battle_end", initDoc, userSelRtsDoc, resultDoc, "stage", StageId.ToString (), "giveup", isGiveup ? "1" : "0");
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "expedition_battle_end_output", Pj1.GameEvent.ExpeditionBattleEndOutput);
		}
	}
}
