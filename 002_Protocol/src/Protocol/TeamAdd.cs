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
			Common.RaiseIfSuccess (outputDoc, "team_add_output", Pj1.GameEvent.TeamAddOutput, "teams", TeamEdit.SetTeamList);
		}
	}
}
