using System;
using System.Collections.Generic;
using CSDispatch = CSShare.CSDispatch;

/// <summary>
/// A hero's stats as the game core works them out: the five stats (base + item + cherry bonus)
/// and the final stats from the shared formulas, each as whole-number text.
/// </summary>
public class Formula
{
	/// <summary>
	/// itemList null takes the hero's equipped items. withItem / withPolish / withBonus add the
	/// items' attribute values, their polish options and the cherry bonuses.
	/// </summary>
	public static Dictionary<ItemUtil.Atrb, string> GetHtCoreFinalStat(HeroData.Hero hero, List<ItemData.Item> itemList, bool withItem, bool withPolish, bool withBonus)
	{
		Dictionary<string, double> p = hero.MakePropDict(itemList, withItem, withPolish, withBonus);
		double level = p["level"], cls = p["class"], arm = p["arm_type"];
		double str = Final(p, "str"), spd = Final(p, "spd"), spr = Final(p, "spr"), intl = Final(p, "int"), vit = Final(p, "vit");

		Dictionary<ItemUtil.Atrb, double> stat = new Dictionary<ItemUtil.Atrb, double>();
		stat[ItemUtil.Atrb.힘] = str;
		stat[ItemUtil.Atrb.민] = spd;
		stat[ItemUtil.Atrb.기] = spr;
		stat[ItemUtil.Atrb.지] = intl;
		stat[ItemUtil.Atrb.체] = vit;
		stat[ItemUtil.Atrb.생명] = CSDispatch.calcHeroFinalHP(level, arm, vit, p["hp_max_item"]);
		stat[ItemUtil.Atrb.공속] = CSDispatch.calcHeroFinalTTC(cls, arm, spd, p["ttc_item"]);
		stat[ItemUtil.Atrb.물공] = CSDispatch.calcHeroFinalPhysicalAttack(level, cls, arm, str, spd, spr, intl, p["phy_atk_item"]);
		stat[ItemUtil.Atrb.마공] = CSDispatch.calcHeroFinalMagicAttack(level, intl, p["mag_atk_item"]);
		stat[ItemUtil.Atrb.필공] = CSDispatch.calcHeroFinalSpiritAttack(level, cls, arm, str, spd, spr, intl, p["spr_atk_item"]);
		stat[ItemUtil.Atrb.물방] = CSDispatch.calcHeroFinalPhysicalDefense(level, arm, str, p["phy_def_item"]);
		stat[ItemUtil.Atrb.마방] = CSDispatch.calcHeroFinalMagicDefense(level, cls, intl, p["mag_def_item"]);
		stat[ItemUtil.Atrb.필방] = CSDispatch.calcHeroFinalSpiritDefense(level, arm, spr, p["spr_def_item"]);

		Dictionary<ItemUtil.Atrb, string> result = new Dictionary<ItemUtil.Atrb, string>();
		foreach (KeyValuePair<ItemUtil.Atrb, double> pair in stat)
			result[pair.Key] = ((int)Math.Floor(pair.Value)).ToString();
		return result;
	}

	static double Final(Dictionary<string, double> p, string stat)
	{
		return p[stat] + p[stat + "_item"] + p[stat + "_bonus"];
	}
}
