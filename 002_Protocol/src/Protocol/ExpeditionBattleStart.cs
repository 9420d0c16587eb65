namespace Protocol
{
	using System.Xml;

	/// <summary>
	/// Client side of the expedition battle start call: the stage and the team sent into it.
	/// </summary>
	public class ExpeditionBattleStart
	{
		public static XmlDocument MakeInput (int stageId, TeamData.Team team)
		{
			XmlDocument inputDoc = new XmlDocument ();
			XmlNode command = Common.WriteInputHeader (inputDoc, "expedition_battle_start_input", true, true);

			XmlElement expedition_battle_start = command.AppendChild (inputDoc.CreateElement ("expedition_battle_start")) as XmlElement;
			expedition_battle_start.SetAttribute ("stage", stageId.ToString ());

			XmlElement teamNode = expedition_battle_start.AppendChild (inputDoc.CreateElement ("team")) as XmlElement;
			teamNode.SetAttribute ("id", team._id.ToString ());
			teamNode.SetAttribute ("leader_hero_id", team._leaderHeroId.ToString ());
			foreach (TeamData.Team.DpHero dpHero in team._dpHeroList)
			{
				XmlElement hero = teamNode.AppendChild (inputDoc.CreateElement ("hero")) as XmlElement;
				hero.SetAttribute ("id", dpHero._id.ToString ());
				hero.SetAttribute ("code", dpHero._code.ToString ());
				hero.SetAttribute ("x", dpHero._pos._x.ToString ());
				hero.SetAttribute ("y", dpHero._pos._y.ToString ());
			}
			return inputDoc;
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			if (Common.IsSuccess (outputDoc, "expedition_battle_start_output"))
				Pj1._gameMgr.OnGameEvent (Pj1.GameEvent.ExpeditionBattleStartOutput, outputDoc);
		}
	}
}
