namespace Protocol
{
	using System;
	using System.Xml;

	/// <summary>
	/// Client side of the team edit call; it has no event of its own. SetTeamList applies the teams
	/// node that the team changing replies carry.
	/// </summary>
	public class TeamEdit
	{
		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "team_edit_output"))
				SetTeamList (outputDoc.DocumentElement["teams"]);
		}

		/// <summary>
		/// Each team node (id, leader_hero_id, hero children with id, code, x, y) replaces the team
		/// of that id or is added.
		/// </summary>
		public static void SetTeamList (XmlNode teamsNode)
		{
			if (teamsNode == null) return;

			foreach (XmlNode n in teamsNode.SelectNodes ("team"))
			{
				TeamData.Team team = new TeamData.Team ();
				team._id = Convert.ToUInt32 (n.Attributes["id"].Value);
				team._leaderHeroId = n.Attributes["leader_hero_id"] != null ? Convert.ToUInt32 (n.Attributes["leader_hero_id"].Value) : 0;
				foreach (XmlNode h in n.SelectNodes ("hero"))
				{
					BtPos pos = new BtPos (Convert.ToInt32 (h.Attributes["x"].Value), Convert.ToInt32 (h.Attributes["y"].Value));
					team.AddDpHero (Convert.ToUInt32 (h.Attributes["id"].Value), Convert.ToUInt32 (h.Attributes["code"].Value), pos);
				}

				int index = GameData._teamData._teamList.FindIndex (t => t._id == team._id);
				if (index >= 0) GameData._teamData._teamList[index] = team;
				else GameData._teamData._teamList.Add (team);
			}
		}
	}
}
