using System.Collections.Generic;

/// <summary>
/// The player's teams (formations) as the server replies give them.
/// </summary>
public class TeamData
{
	public List<Team> _teamList = new List<Team>();

	public class Team
	{
		public uint _id = 0;
		public uint _leaderHeroId = 0;
		public List<DpHero> _dpHeroList = new List<DpHero>();

		/// <summary>
		/// A hero placed on the team's grid ("deployed hero").
		/// </summary>
		public class DpHero
		{
			public uint _id = 0;
			public uint _code = 0;
			public int _level = 0;
			public BtPos _pos = new BtPos();

			public DpHero Copy()
			{
				return MemberwiseClone() as DpHero;
			}
		}

		public DpHero GetDpHero(uint id)
		{
			return _dpHeroList.Find(d => d._id == id);
		}

		/// <summary>
		/// Places the hero at pos; a hero already in the team only moves there. The first hero of a
		/// team without a leader leads it.
		/// </summary>
		public void AddDpHero(uint id, uint code, BtPos pos)
		{
			DpHero dpHero = GetDpHero(id);
			if (dpHero == null)
			{
				dpHero = new DpHero();
				dpHero._id = id;
				HeroData.Hero hero = GameData._heroData.GetHeroData(id);
				if (hero != null)
					dpHero._level = hero._level;
				_dpHeroList.Add(dpHero);
				if (_leaderHeroId == 0)
					_leaderHeroId = id;
			}
			dpHero._code = code;
			dpHero._pos = pos;
		}

		/// <summary>
		/// Removing the leader hands the lead to the first hero left (0 when none is).
		/// </summary>
		public void DeleteDpHero(uint id)
		{
			_dpHeroList.RemoveAll(d => d._id == id);
			if (_leaderHeroId == id)
				_leaderHeroId = _dpHeroList.Count > 0 ? _dpHeroList[0]._id : 0;
		}
	}
}
