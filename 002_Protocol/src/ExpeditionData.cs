using System.Collections.Generic;
using System.Xml;

/// <summary>
/// The running expedition as the expedition replies give it: its members (copies of the player's
/// heroes whose hp, mp and sp carry over from battle to battle), their state at the start, the
/// stages with their monster teams and the team being sent.
/// </summary>
public class ExpeditionData
{
	public class HeroDefaultData
	{
		public int Hp;
		public int Mp;
		public int Sp;
	}

	// User level needed per difficulty (Episode.난이도 in order).
	static readonly int[] kReqLevel = { 10 };

	public int Id { get; set; }
	public int Level { get; set; }
	public int LastClearStage { get; set; }
	public XmlNode BattlePrize { get; set; }

	public List<HeroData.Hero> _memberList = new List<HeroData.Hero>();
	public Dictionary<uint, HeroDefaultData> _heroDefaultDataDic = new Dictionary<uint, HeroDefaultData>();
	public List<ExpeditionStage> _stageList = new List<ExpeditionStage>();
	TeamData.Team _curTeam = new TeamData.Team();

	public int GetReqLevel(Episode.난이도 difficulty)
	{
		return kReqLevel[(int)difficulty];
	}

	public TeamData.Team GetCurTeam()
	{
		return _curTeam;
	}

	public void SetCurTeam(TeamData.Team team)
	{
		_curTeam = team;
	}

	public int GetMembersCount()
	{
		return _memberList.Count;
	}

	public HeroData.Hero GetMember(int index)
	{
		return _memberList[index];
	}

	public HeroData.Hero GetMemberFromId(uint id)
	{
		return _memberList.Find(h => h._id == id);
	}

	public HeroData.Hero GetMemberFromCode(uint code)
	{
		return _memberList.Find(h => h._code == code);
	}

	public bool IsMember(HeroData.Hero hero)
	{
		return hero != null && GetMemberFromId(hero._id) != null;
	}

	public HeroDefaultData GetHeroDefaultDataFromId(uint id)
	{
		HeroDefaultData data;
		return _heroDefaultDataDic.TryGetValue(id, out data) ? data : null;
	}

	public ExpeditionStage GetStageFromId(int id)
	{
		return _stageList.Find(s => s.Id == id);
	}
}
