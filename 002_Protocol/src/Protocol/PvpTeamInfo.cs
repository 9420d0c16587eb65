namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of viewing another player's team. Listeners read the team from the reply.
	/// </summary>
	public class PvpTeamInfo
	{
		public static XmlDocument MakeInput (string targetId)
		{
			XmlDocument inputDoc = new XmlDocument ();
			XmlNode command = Common.WriteInputHeader (inputDoc, "team_info_input", true, true);

			XmlElement team_info = command.AppendChild (inputDoc.CreateElement ("team_info")) as XmlElement;
			team_info.SetAttribute ("target_id", targetId);

			return inputDoc;
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "team_info_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.PvpTeamInfoOutput, outputDoc);
		}
	}
}
