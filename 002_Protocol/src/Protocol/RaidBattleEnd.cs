namespace Protocol
{
	using System.Collections.Generic;
	using System.Xml;

	/// <summary>
	/// Client side of the raid battle end call. A raid sends one user selection and one record
	/// document per turn.
	/// </summary>
	public class RaidBattleEnd
	{
		// 1 when the player's (left) team won; set by the battle end state before MakeInput.
		public static int win;

		public static XmlDocument MakeInput (XmlDocument initDoc, List<XmlDocument> userSelRtsDocList, List<XmlDocument> recordDocList, bool isGiveup)
		{
			XmlDocument inputDoc = Common.MakeInput ("raid_battle_end", "win", win.ToString (), "giveup", isGiveup ? "1" : "0");
			XmlElement raid_battle_end = inputDoc.DocumentElement["raid_battle_end"];
			Common.AppendDoc (raid_battle_end, "battle_init", initDoc);
			foreach (XmlDocument doc in userSelRtsDocList) Common.AppendDoc (raid_battle_end, "user_sel_rts", doc);
			foreach (XmlDocument doc in recordDocList) Common.AppendDoc (raid_battle_end, "battle_record", doc);

			return inputDoc;
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "raid_battle_end_output", Pj1.GameEvent.RaidBattleEndOutput);
		}
	}
}
