namespace Protocol
{
	using System;
	using System.Xml;

	/// <summary>
	/// Client side of the expedition info call. SetExpeditionData applies the expedition node that
	/// this reply and the expedition start reply carry.
	/// </summary>
	public class ExpeditionInfo
	{
		public static XmlDocument MakeInput ()
		{
			return Common.MakeInput ("expedition_info");
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "expedition_info_output", Pj1.GameEvent.ExpeditionInfoOutput, "expedition_info", SetExpeditionData);
		}

		/// <summary>
		/// Attributes id, level, last_clear_stage; herolist/hero are the members (hero attributes as
		/// HeroUpdate reads them) and what they start with; stages/stage (id) hold their
		/// monster_team (leader_hero_id)/hero (id, code, level, x, y, hp, hp_max, mp, sp and the bonus
		/// rates).
		/// </summary>
		public static void SetExpeditionData (XmlNode expedNode)
		{
			ExpeditionData data = GameData._expeditionData;
			data.Id = Convert.ToInt32 (expedNode.Attributes["id"].Value);
			data.Level = Convert.ToInt32 (expedNode.Attributes["level"].Value);
			data.LastClearStage = Convert.ToInt32 (expedNode.Attributes["last_clear_stage"].Value);

			data._memberList.Clear ();
			data._heroDefaultDataDic.Clear ();
			foreach (XmlNode n in expedNode.SelectNodes ("herolist/hero"))
			{
				HeroData.Hero member = HeroUpdate.SetHero (n, new HeroData.Hero { _id = Convert.ToUInt32 (n.Attributes["id"].Value) });
				data._memberList.Add (member);
				data._heroDefaultDataDic[member._id] = new ExpeditionData.HeroDefaultData { Hp = member._hp, Mp = member._mp, Sp = member._sp };
			}

			data._stageList.Clear ();
			string[] bonusAttrs = { "phy_atk_r", "mag_atk_r", "spr_atk_r", "phy_def_r", "mag_def_r", "spr_def_r", "hp_max_r" };
			foreach (XmlNode s in expedNode.SelectNodes ("stages/stage"))
			{
				ExpeditionStage stage = new ExpeditionStage ();
				stage.Id = Convert.ToInt32 (s.Attributes["id"].Value);
				stage.Team._leaderHeroId = Convert.ToUInt32 (s["monster_team"].Attributes["leader_hero_id"].Value);
				foreach (XmlNode n in s.SelectNodes ("monster_team/hero"))
				{
					ExpeditionEnemy enemy = new ExpeditionEnemy ();
					enemy._id = Convert.ToUInt32 (n.Attributes["id"].Value);
					enemy._code = Convert.ToUInt32 (n.Attributes["code"].Value);
					enemy._level = Convert.ToInt32 (n.Attributes["level"].Value);
					enemy._pos = new BtPos (Convert.ToInt32 (n.Attributes["x"].Value), Convert.ToInt32 (n.Attributes["y"].Value));
					enemy.Hp = Convert.ToInt32 (n.Attributes["hp"].Value);
					enemy.HpMax = Convert.ToInt32 (n.Attributes["hp_max"].Value);
					enemy.Mp = Convert.ToInt32 (n.Attributes["mp"].Value);
					enemy.Sp = Convert.ToInt32 (n.Attributes["sp"].Value);
					foreach (string attr in bonusAttrs)
					{
						if (n.Attributes[attr] != null) enemy.SetFinalStatsBonus (attr, Convert.ToInt32 (n.Attributes[attr].Value));
					}
					stage.Team._dpHeroList.Add (enemy);
				}
				data._stageList.Add (stage);
			}
		}
	}
}
