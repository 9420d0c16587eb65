namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the pvp battle end call. The battle's init, user selection and result documents
	/// go along whole; listeners read the result from node_battle_end/battle_result of the reply.
	/// </summary>
	public class PvpBattleEnd
	{
		public static XmlDocument MakeInput (XmlDocument initDoc, XmlDocument userSelRtsDoc, XmlDocument resultDoc, bool isGiveup)
		{
			XmlDocument inputDoc = new XmlDocument ();
			XmlNode command = Common.WriteInputHeader (inputDoc, "pvp_battle_end_input", true, true);

			XmlElement pvp_battle_end = command.AppendChild (inputDoc.CreateElement ("pvp_battle_end")) as XmlElement;
			pvp_battle_end.SetAttribute ("giveup", isGiveup ? "1" : "0");
			Common.AppendDoc (pvp_battle_end, "battle_init", initDoc);
			Common.AppendDoc (pvp_battle_end, "user_sel_rts", userSelRtsDoc);
			Common.AppendDoc (pvp_battle_end, "battle_result", resultDoc);

			return inputDoc;
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "pvp_battle_end_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.PvpBattleEndOutput, outputDoc);
		}
	}
}
