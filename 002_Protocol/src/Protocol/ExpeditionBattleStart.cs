/*
 * Sends the stage id and a team into an expedition battle: the team's id and leader, then each
 * deployed hero's id, code and x, y position; a successful reply raises the start event.
 */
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
			XmlDocument inputDoc = Common.MakeInput ("expedition_battle_start", "stage", stageId.ToString ());
			// The call's own element exists only because MakeInput was given the stage attribute;
			// the team is appended under it, and each hero below goes in list order.
			XmlElement teamNode = inputDoc.DocumentElement["expedition_battle_start"].AppendChild (inputDoc.CreateElement ("team")) as XmlElement;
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
			Common.RaiseIfSuccess (outputDoc, "expedition_battle_start_output", Pj1.GameEvent.ExpeditionBattleStartOutput);
		}
	}
}
