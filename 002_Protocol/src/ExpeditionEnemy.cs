using System.Collections.Generic;

/// <summary>
/// A monster of an expedition stage; it keeps the hp, mp and sp it was left with and its stat
/// bonuses in percent ("phy_atk_r", ..., "hp_max_r").
/// </summary>
public class ExpeditionEnemy : TeamData.Team.DpHero
{
	public int Hp { get; set; }
	public int HpMax { get; set; }
	public int Mp { get; set; }
	public int Sp { get; set; }

	Dictionary<string, int> _bonusDic = new Dictionary<string, int>();

	public void SetFinalStatsBonus(string tag, int rate)
	{
		_bonusDic[tag] = rate;
	}

	public Dictionary<string, int> GetBonusDic()
	{
		return _bonusDic;
	}
}
