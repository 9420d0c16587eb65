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
			return Common.MakeInput ("team_info", "target_id", targetId);
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "team_info_output", Pj1.GameEvent.PvpTeamInfoOutput);
		}
	}
}
