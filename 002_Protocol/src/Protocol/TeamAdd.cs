namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the team add call.
	/// </summary>
	public class TeamAdd
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "team_add_output"))
			{
				XmlNode node = outputDoc.DocumentElement;
				TeamEdit.SetTeamList (node["teams"]);
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.TeamAddOutput, outputDoc);
			}
		}
	}
}
