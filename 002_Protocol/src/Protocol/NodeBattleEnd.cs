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
			XmlDocument inputDoc = new XmlDocument ();
			XmlNode command = Common.WriteInputHeader (inputDoc, "node_battle_end_input", true, true);

			XmlElement node_battle_end = command.AppendChild (inputDoc.CreateElement ("node_battle_end")) as XmlElement;
			node_battle_end.SetAttribute ("giveup", isGiveup ? "1" : "0");
			Common.AppendDoc (node_battle_end, "battle_init", initDoc);
			Common.AppendDoc (node_battle_end, "user_sel_rts", userSelRtsDoc);
			Common.AppendDoc (node_battle_end, "battle_result", resultDoc);

			return inputDoc;
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "node_battle_end_output"))
			{
				HeroUpdate.SetHeroList (outputDoc.DocumentElement["herolist"]);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.NodeBattleEndOutput, outputDoc);
			}
		}
	}
}
