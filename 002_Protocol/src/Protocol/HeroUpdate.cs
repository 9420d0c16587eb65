namespace Protocol
{
	using System;
	using System.Xml;

	/// <summary>
	/// Client side of the hero update call. SetHeroList applies the herolist node that the hero
	/// changing replies carry.
	/// </summary>
	public class HeroUpdate
	{
		public static XmlDocument MakeInput (uint heroId, string stat)
		{
			return Common.MakeInput ("hero_update", "id", heroId.ToString (), "stat", stat);
		}

		public static void ProcessOutput (XmlDocument outputDoc)
		{
			Common.RaiseIfSuccess (outputDoc, "hero_update_output", Pj1.GameEvent.UpdateHero, "herolist", SetHeroList);
		}

		/// <summary>
		/// Each hero node updates the hero of that id or adds it (irregular="1": a hero that joins for
		/// a while).
		/// </summary>
		public static void SetHeroList (XmlNode herolistNode)
		{
			if (herolistNode == null) return;

			foreach (XmlNode n in herolistNode.SelectNodes ("hero"))
			{
				uint id = Convert.ToUInt32 (n.Attributes["id"].Value);
				HeroData.Hero hero = GameData._heroData.GetHeroData (id);
				if (hero != null)
				{
					SetHero (n, hero);
				}
				else
				{
					hero = SetHero (n, new HeroData.Hero { _id = id });
					GameData._heroData.AddHeroData (hero, n.Attributes["irregular"] != null && n.Attributes["irregular"].Value == "1");
				}
			}
		}

		/// <summary>
		/// Attributes: code, level, exp, next_exp, get_exp, grade_exp, next_grade_exp, hp, hp_max, mp,
		/// sp, dispatch_slot_id, and the cherry_bonus child's stats; a missing one keeps its value.
		/// Class, arm type and skills follow the code from db_hero.
		/// </summary>
		public static HeroData.Hero SetHero (XmlNode n, HeroData.Hero hero)
		{
			foreach (XmlAttribute a in n.Attributes)
			{
				switch (a.Name)
				{
				case "code":				hero._code = Convert.ToUInt32 (a.Value); break;
				case "level":				hero._level = Convert.ToInt32 (a.Value); break;
				case "exp":					hero._exp = Convert.ToInt32 (a.Value); break;
				case "next_exp":			hero._nextExp = Convert.ToInt32 (a.Value); break;
				case "get_exp":				hero._get_exp = Convert.ToInt32 (a.Value); break;
				case "grade_exp":			hero._gradeExp = Convert.ToInt32 (a.Value); break;
				case "next_grade_exp":		hero._nextGradeExp = Convert.ToInt32 (a.Value); break;
				case "hp":					hero._hp = Convert.ToInt32 (a.Value); break;
				case "hp_max":				hero._hpMax = Convert.ToInt32 (a.Value); break;
				case "mp":					hero._mp = Convert.ToInt32 (a.Value); break;
				case "sp":					hero._sp = Convert.ToInt32 (a.Value); break;
				case "dispatch_slot_id":	hero._dispatchSlotId = Convert.ToInt32 (a.Value); break;
				}
			}
			XmlNode bonus = n["cherry_bonus"];
			if (bonus != null)
				foreach (XmlAttribute a in bonus.Attributes)
					hero.SetCherryBonusStatsValue (a.Name, Convert.ToInt32 (a.Value));
			hero._classType = TableData.GetInt ("db_hero", hero._code.ToString (), "class");
			hero._armType = TableData.GetInt ("db_hero", hero._code.ToString (), "arm_type");
			hero.SetSkillData ();
			return hero;
		}
	}
}
