namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the pvp battle start call.
	/// </summary>
	public class PvpBattleStart
	{
		public static XmlDocument MakeInput (string targetId)
		{
			XmlDocument inputDoc = new XmlDocument ();
			XmlNode command = Common.WriteInputHeader (inputDoc, "pvp_battle_start_input", true, true);

			XmlElement pvp_battle_start = command.AppendChild (inputDoc.CreateElement ("pvp_battle_start")) as XmlElement;
			pvp_battle_start.SetAttribute ("target_id", targetId);

			return inputDoc;
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "pvp_battle_start_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.PvpBattleStartOutput, outputDoc);
		}
	}
}
