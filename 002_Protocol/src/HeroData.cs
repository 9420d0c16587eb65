using System;
using System.Collections.Generic;

/// <summary>
/// The player's heroes as the server replies give them. Regular heroes are the player's own,
/// irregular ones join for a while (both are looked up the same way).
/// </summary>
public class HeroData
{
	// db_hero "class": 1 knight and 2 archer fight physically (rage gauge), 3 sorcerer and 4
	// support magically (meditation gauge).
	public enum Class
	{
		TANKERA = 1,
		TANKERB = 2,
		SUPPORTA = 3,
		SUPPORTB = 4,
	}

	public List<Hero> _regularHeroDataList = new List<Hero>();
	public List<Hero> _irregularHeroDataList = new List<Hero>();

	public void AddHeroData(Hero hero, bool irregular = false)
	{
		DeleteHeroData(GetHeroData(hero._id));
		(irregular ? _irregularHeroDataList : _regularHeroDataList).Add(hero);
	}

	public void DeleteHeroData(Hero hero)
	{
		_regularHeroDataList.Remove(hero);
		_irregularHeroDataList.Remove(hero);
	}

	public Hero GetHeroData(uint id)
	{
		return Find(h => h._id == id);
	}

	public Hero GetHeroDataFromCode(uint code)
	{
		return Find(h => h._code == code);
	}

	public Hero GetHeroDataFromPersonCode(uint personCode)
	{
		return Find(h => Util.GetHeroPersonCode(h._code) == personCode);
	}

	Hero Find(Predicate<Hero> match)
	{
		Hero hero = _regularHeroDataList.Find(match);
		return hero != null ? hero : _irregularHeroDataList.Find(match);
	}

	/// <summary>
	/// The owned hero of this code as the dispatch formulas read it: level, class, arm_type, each
	/// stat with its _item and _bonus parts, and the item sums of the final stats.
	/// </summary>
	public static Dictionary<string, double> MakeHeroPropDict(uint heroCode)
	{
		return GameData._heroData.GetHeroDataFromCode(heroCode).MakePropDict(null, true, true, true);
	}

	public class Hero
	{
		public uint _id = 0;
		public uint _code = 0;
		public int _level = 1;
		public int _exp = 0;
		public int _nextExp = 1;
		public int _get_exp = 0;
		public int _gradeExp = 0;
		public int _nextGradeExp = 1;
		public int _hp = 0;
		public int _hpMax = 0;
		public int _mp = 0;
		public int _sp = 0;
		public int _classType = 1;
		public int _armType = 1;
		public int _dispatchSlotId = 0;
		public List<SkillData> _skillDataList = new List<SkillData>();

		Dictionary<string, int> _cherryBonusStats = new Dictionary<string, int>();
		Dictionary<string, int> _finalStatsBonusRate = new Dictionary<string, int>();

		public void SetCherryBonusStatsValue(string statStr, int value)
		{
			_cherryBonusStats[statStr] = value;
		}

		public int GetCherryBonusStatsValue(string statStr)
		{
			int value;
			return _cherryBonusStats.TryGetValue(statStr, out value) ? value : 0;
		}

		public void SetFinalStatsBonusRate(Dictionary<string, int> bonusRate)
		{
			_finalStatsBonusRate = new Dictionary<string, int>(bonusRate);
		}

		public int GetFinalStatsBonusRate(string tag)
		{
			int rate;
			return _finalStatsBonusRate.TryGetValue(tag, out rate) ? rate : 0;
		}

		/// <summary>
		/// Fills the skill list from the hero's db_hero row: magic, ultimate, then leader skill.
		/// </summary>
		public void SetSkillData()
		{
			_skillDataList.Clear();
			string[] cols = { "m_skill", "u_skill", "l_skill" };
			string[] types = { "magic", "ultimate", "leader" };
			for (int i = 0; i < cols.Length; ++i)
			{
				uint skillCode = TableData.GetUInt("db_hero", _code.ToString(), cols[i]);
				if (skillCode == 0)
					continue;
				SkillData skill = new SkillData();
				skill._id = skillCode;
				skill._type = types[i];
				_skillDataList.Add(skill);
			}
		}

		// The last digit of the hero code is its grade: 1 E ... 6 S, 7 SS.
		public string GetGrade()
		{
			string[] grades = { "E", "D", "C", "B", "A", "S", "SS" };
			return grades[Math.Min(Math.Max(Util.GetHeroGrade((int)_code), 1), grades.Length) - 1];
		}

		public int GetMaxLevel()
		{
			return TableData.GetInt("db_hero", _code.ToString(), "max_level");
		}

		/// <summary>
		/// Index of the team in GameData._teamData that holds this hero, or -1.
		/// </summary>
		public int GetUnit()
		{
			List<TeamData.Team> teams = GameData._teamData._teamList;
			for (int i = 0; i < teams.Count; ++i)
			{
				if (teams[i].GetDpHero(_id) != null)
					return i;
			}
			return -1;
		}

		List<ItemData.Item> GetEquipItemList()
		{
			List<ItemData.Item> items = new List<ItemData.Item>();
			foreach (ItemData.Item item in GameData._itemData._eqItemDataList)
			{
				if (_id != 0 && item._heroId == _id)
					items.Add(item);
			}
			return items;
		}

		public int GetTotalPower()
		{
			return ItemUtil.GetTotalPower(GetEquipItemList(), this, _classType);
		}

		/// <summary>
		/// After an item of the hero changes, its max hp follows the new final stats; the hp
		/// keeps its share of the max.
		/// </summary>
		public void RecalcItemBonus()
		{
			int hpMax = Convert.ToInt32(Formula.GetHtCoreFinalStat(this, null, true, true, true)[ItemUtil.Atrb.생명]);
			if (_hpMax > 0)
				_hp = (int)((long)_hp * hpMax / _hpMax);
			_hpMax = hpMax;
		}

		/// <summary>
		/// The hero's properties for the dispatch formulas. Base stats are the db_hero columns;
		/// items (null: the hero's equipped ones) and cherry bonuses are added when asked for.
		/// </summary>
		public Dictionary<string, double> MakePropDict(List<ItemData.Item> itemList, bool withItem, bool withPolish, bool withBonus)
		{
			string code = _code.ToString();
			Dictionary<string, double> props = new Dictionary<string, double>();
			props["level"] = _level;
			props["class"] = TableData.GetInt("db_hero", code, "class");
			props["arm_type"] = TableData.GetInt("db_hero", code, "arm_type");

			Dictionary<ItemUtil.Atrb, int> itemAtrb = ItemUtil.GetAtrbSum(itemList != null ? itemList : GetEquipItemList(), withItem, withPolish);
			for (int i = 1; i < ItemUtil.kAtrbKeyList.Length; ++i)
			{
				string key = ItemUtil.kAtrbKeyList[i];
				int item;
				itemAtrb.TryGetValue((ItemUtil.Atrb)i, out item);
				props[key + "_item"] = item;
				if ((ItemUtil.Atrb)i <= ItemUtil.Atrb.체)
				{
					props[key] = TableData.GetInt("db_hero", code, key);
					props[key + "_bonus"] = withBonus ? GetCherryBonusStatsValue(key) : 0;
				}
			}
			return props;
		}
	}
}
