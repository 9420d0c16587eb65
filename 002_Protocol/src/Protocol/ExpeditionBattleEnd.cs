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
			XmlDocument inputDoc = new XmlDocument ();
			XmlNode command = Common.WriteInputHeader (inputDoc, "expedition_battle_end_input", true, true);

			XmlElement expedition_battle_end = command.AppendChild (inputDoc.CreateElement ("expedition_battle_end")) as XmlElement;
			expedition_battle_end.SetAttribute ("stage", StageId.ToString ());
			expedition_battle_end.SetAttribute ("giveup", isGiveup ? "1" : "0");
			Common.AppendDoc (expedition_battle_end, "battle_init", initDoc);
			Common.AppendDoc (expedition_battle_end, "user_sel_rts", userSelRtsDoc);
			Common.AppendDoc (expedition_battle_end, "battle_result", resultDoc);

			return inputDoc;
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "expedition_battle_end_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.ExpeditionBattleEndOutput, outputDoc);
		}
	}
}
