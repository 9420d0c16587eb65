using UnityEngine;

/// <summary>
/// The hero page's stats tab: each stat with the bonus cherries gave it and the stat cherries
/// owned; Bn_Up_&lt;stat&gt; feeds one cherry of that stat to the hero.
/// </summary>
public class HeroPageStatsUp : HeroPageLevelUp
{
	static readonly string[] kStats = GameData.kStatStrArray;
	static readonly GameData.Cherry[] kStatCherries = { GameData.Cherry.Str, GameData.Cherry.Spd, GameData.Cherry.Spr, GameData.Cherry.Int, GameData.Cherry.Vit };

	protected override void Draw()
	{
		HeroData.Hero hero = _heroPage.GetHero();
		var stat = Formula.GetHtCoreFinalStat(hero, null, false, false, true);
		for (int i = 0; i < kStats.Length; ++i)
		{
			Transform tr = _go.transform.Find(string.Format("Stat_{0}", kStats[i]));
			tr.Find("Label_Value").GetComponent<UILabel>().text = stat[(ItemUtil.Atrb)(i + 1)];
			tr.Find("Label_Bonus").GetComponent<UILabel>().text = string.Format("+{0}", hero.GetCherryBonusStatsValue(kStats[i]));
			tr.Find("Label_Count").GetComponent<UILabel>().text = string.Format("{0} ×{1}", CherryUtil.GetCherryName(kStats[i]), GameData._userData._cherryCntDict[kStatCherries[i]]);
		}
	}

	protected override Pj1.GameEvent UpEvent()
	{
		return Pj1.GameEvent.UpdateHero;
	}

	protected override void OnClick(GameObject uiObj)
	{
		if (!IsActive() || !uiObj.name.StartsWith("Bn_Up_"))
			return;
		int index = System.Array.IndexOf(kStats, uiObj.name.Substring("Bn_Up_".Length));
		// Without a cherry of the stat nothing is fed.
		if (index >= 0 && GameData._userData._cherryCntDict[kStatCherries[index]] > 0)
			Pj1.RequestWww("hero_update", Protocol.HeroUpdate.MakeInput(_heroPage.GetHero()._id, kStats[index]), true);
	}
}
