/*
 * Computes hero and monster combat figures from numeric stats held in doubles: attacks, defenses,
 * HP, attack interval, damage and heal per second, and a damage rate weighted by how long the hero
 * can fight. The nested CSDispatch class holds the formulas as static methods that build on one
 * another. Base attack, defense and HP curves feed "final" versions that add flat item bonuses,
 * and those feed the damage-reduction formulas. The per-second and efficiency methods then combine
 * them from string-keyed stat dictionaries. The outer static methods take a hero code, fetch its
 * stat dictionary from HeroData.MakeHeroPropDict, and total each stat from base, item and bonus
 * parts. They pass those totals to the matching CSDispatch method, and no state is kept between
 * calls.
 */
using System.Collections.Generic;
using UnityEngine;

internal class CSShare
{
	/// <summary>
	/// Holds the formulas as static functions of doubles; class and arm type codes are also
	/// doubles, and most branches compare them for exact equality, so callers should pass whole
	/// numbers such as 1.0 or 3.0.
	/// </summary>
	public class CSDispatch
	{
		/// <summary>
		/// Rest time returned by calcHeroRestTime whenever net incoming damage is positive.
		/// </summary>
		public const double RECOVERY_TIME = 10.0;

		/// <summary>
		/// Attack time used when healing matches or exceeds incoming damage, which makes
		/// calcHeroEfficiency come out as exactly 1.
		/// </summary>
		public const double HERO_DEFAULT_ATTACK_TIME = 10000.0;

		/// <summary>
		/// Hero class codes are compared against the "class" entry of a hero dictionary.
		/// </summary>
		public const double HERO_CLASS_KNIGHT = 1.0;

		public const double HERO_CLASS_ARCHER = 2.0;

		public const double HERO_CLASS_MAGICIAN = 3.0;

		public const double HERO_CLASS_HELPER = 4.0;

		/// <summary>
		/// Monster codes reuse the same numbers, but only MONSTER_CLASS_KNIGHT is tested, against
		/// the monster dictionary's "class" entry.
		/// </summary>
		public const double MONSTER_CLASS_KNIGHT = 1.0;

		public const double MONSTER_CLASS_ARCHER = 2.0;

		public const double MONSTER_CLASS_MAGICIAN = 3.0;

		public const double MONSTER_CLASS_HELPER = 4.0;

		/// <summary>
		/// Picks a base physical attack by arm type: 3 blends strength and spirit, 4 to 6 use speed
		/// with a 1.13 multiplier, and anything else uses strength. Each branch has the shape level
		/// * (150 + 15 * s) / (320 - s) + c, which climbs steeply as s nears 320 and stays positive
		/// only below it.
		/// </summary>
		public static double calcHeroPhysicalAttack(double hero_level, double hero_class, double hero_arm_type, double hero_final_str, double hero_final_spd, double hero_final_spr)
		{
			double result;
			// The cast truncates toward zero, so a fractional arm type such as 3.5 takes the case
			// 3 branch.
			switch ((int)hero_arm_type)
			{
			case 3:
				// Example: level 10, str 20 and spr 10 give s = 12 + 4 = 16, so 10 * 390 / 304 +
				// 15 ≈ 27.83.
				result = hero_level * (150.0 + 15.0 * (0.6 * hero_final_str + 0.4 * hero_final_spr)) / (320.0 - (0.6 * hero_final_str + 0.4 * hero_final_spr)) + 15.0;
				break;
			case 4:
			case 5:
			case 6:
				// Example: level 10 and spd 20 give (10 * 450 / 300 + 10) * 1.13 = 25 * 1.13 =
				// 28.25.
				result = (hero_level * (150.0 + 15.0 * hero_final_spd) / (320.0 - hero_final_spd) + 10.0) * 1.13;
				break;
			default:
				// Example: level 10 and str 20 give 10 * 450 / 300 + 10 = 25.
				result = hero_level * (150.0 + 15.0 * hero_final_str) / (320.0 - hero_final_str) + 10.0;
				break;
			}
			return result;
		}

		/// <summary>
		/// Spirit attack is a fraction of another attack, multiplied by a stat and 0.025. Magicians
		/// scale their magic attack by intelligence, and every other class scales its physical
		/// attack by spirit. Arm type matters only through calcHeroPhysicalAttack.
		/// </summary>
		public static double calcHeroSpiritAttack(double hero_level, double hero_class, double hero_arm_type, double hero_final_str, double hero_final_spd, double hero_final_spr, double hero_final_int)
		{
			double result;
			if (hero_class == HERO_CLASS_MAGICIAN)
			{
				double heroMagicAttack = CSDispatch.calcHeroMagicAttack(hero_level, hero_final_int);
				// Example: level 10 and int 20 give a magic attack of 35, then 35 * 20 * 0.025 =
				// 17.5.
				result = heroMagicAttack * hero_final_int * 0.025;
			}
			else
			{
				double heroPhysicalAttack = CSDispatch.calcHeroPhysicalAttack(hero_level, hero_class, hero_arm_type, hero_final_str, hero_final_spd, hero_final_spr);
				result = heroPhysicalAttack * hero_final_spr * 0.025;
			}
			return result;
		}

		/// <summary>
		/// Uses the same curve as the strength attack, with intelligence as the stat and 20 added.
		/// Level 10 and int 20 give 15 + 20 = 35.
		/// </summary>
		public static double calcHeroMagicAttack(double hero_level, double hero_final_int)
		{
			return hero_level * (150.0 + 15.0 * hero_final_int) / (320.0 - hero_final_int) + 20.0;
		}

		/// <summary>
		/// Arm type 3 keeps its blended strength and spirit attack. Otherwise the arm type is
		/// replaced by 1, so calcHeroPhysicalAttack takes its strength branch and its speed branch
		/// is not reached from here. The flat item bonus is added last.
		/// </summary>
		public static double calcHeroFinalPhysicalAttack(double hero_level, double hero_class, double hero_arm_type, double hero_final_str, double hero_final_spd, double hero_final_spr, double hero_final_int, double hero_phy_atk_plus)
		{
			double attack = 0.0;
			if (hero_arm_type == 3.0)
			{
				attack = CSDispatch.calcHeroPhysicalAttack(hero_level, hero_class, hero_arm_type, hero_final_str, hero_final_spd, hero_final_spr);
			}
			else if (hero_class == HERO_CLASS_ARCHER)
			{
				// Archers without arm type 3 pass through calcHeroSpiritAttack, so their value is
				// the strength attack times spirit times 0.025.
				attack = CSDispatch.calcHeroSpiritAttack(hero_level, hero_class, 1.0, hero_final_str, hero_final_spd, hero_final_spr, hero_final_int);
			}
			else
			{
				attack = CSDispatch.calcHeroPhysicalAttack(hero_level, hero_class, 1.0, hero_final_str, hero_final_spd, hero_final_spr);
			}
			return attack + hero_phy_atk_plus;
		}

		/// <summary>
		/// Each case replaces the real arm type with a fixed code so the hero lands on a chosen
		/// calcHeroPhysicalAttack branch before the 0.025 spirit scaling. The magician case does
		/// not depend on arm type at all. The flat item bonus is added after.
		/// </summary>
		public static double calcHeroFinalSpiritAttack(double hero_level, double hero_class, double hero_arm_type, double hero_final_str, double hero_final_spd, double hero_final_spr, double hero_final_int, double hero_spr_atk_plus)
		{
			double attack = 0.0;
			if (hero_class == HERO_CLASS_MAGICIAN)
			{
				attack = CSDispatch.calcHeroSpiritAttack(hero_level, hero_class, hero_arm_type, hero_final_str, hero_final_spd, hero_final_spr, hero_final_int);
			}
			else if (hero_class == HERO_CLASS_ARCHER)
			{
				// Forcing arm type 5 makes an archer's spirit attack build on the speed-based
				// physical attack with its 1.13 multiplier.
				attack = CSDispatch.calcHeroSpiritAttack(hero_level, hero_class, 5.0, hero_final_str, hero_final_spd, hero_final_spr, hero_final_int);
			}
			else if (hero_arm_type == 3.0)
			{
				// Arm type 3 keeps the strength and spirit blend; all remaining cases pass 2,
				// which falls to the default strength branch.
				attack = CSDispatch.calcHeroSpiritAttack(hero_level, hero_class, 3.0, hero_final_str, hero_final_spd, hero_final_spr, hero_final_int);
			}
			else
			{
				attack = CSDispatch.calcHeroSpiritAttack(hero_level, hero_class, 2.0, hero_final_str, hero_final_spd, hero_final_spr, hero_final_int);
			}
			return attack + hero_spr_atk_plus;
		}

		public static double calcHeroFinalMagicAttack(double hero_level, double hero_final_int, double hero_mag_atk_plus)
		{
			double heroMagicAttack = CSDispatch.calcHeroMagicAttack(hero_level, hero_final_int);
			return heroMagicAttack + hero_mag_atk_plus;
		}

		/// <summary>
		/// Strength curve plus 20, raised by 20 percent only for arm type 1. Level 10 and str 20
		/// give 15 + 20 = 35, or 42 with arm type 1.
		/// </summary>
		public static double calcHeroPhysicalDefense(double hero_level, double hero_arm_type, double hero_final_str)
		{
			double defense = hero_level * (150.0 + 15.0 * hero_final_str) / (320.0 - hero_final_str) + 20.0;
			if (hero_arm_type == 1.0)
			{
				defense *= 1.2;
			}
			return defense;
		}

		/// <summary>
		/// Uses a steeper 22.5 spirit coefficient plus 10, with a 20 percent boost for arm type 3.
		/// Level 10 and spr 20 give 10 * 600 / 300 + 10 = 30, or 36 with arm type 3.
		/// </summary>
		public static double calcHeroSpiritDefense(double hero_level, double hero_arm_type, double hero_final_spr)
		{
			double defense = hero_level * (150.0 + 22.5 * hero_final_spr) / (320.0 - hero_final_spr) + 10.0;
			if (hero_arm_type == 3.0)
			{
				defense *= 1.2;
			}
			return defense;
		}

		/// <summary>
		/// Same curve as spirit defense but on intelligence; here the 20 percent boost depends on
		/// the magician class rather than arm type.
		/// </summary>
		public static double calcHeroMagicDefense(double hero_level, double hero_class, double hero_final_int)
		{
			double defense = hero_level * (150.0 + 22.5 * hero_final_int) / (320.0 - hero_final_int) + 10.0;
			if (hero_class == HERO_CLASS_MAGICIAN)
			{
				defense *= 1.2;
			}
			return defense;
		}

		/// <summary>
		/// The Final defense methods add the flat item bonus after any arm or class multiplier, so
		/// the bonus itself is never scaled.
		/// </summary>
		public static double calcHeroFinalPhysicalDefense(double hero_level, double hero_arm_type, double hero_final_str, double hero_phy_def_plus)
		{
			double heroPhysicalDefense = CSDispatch.calcHeroPhysicalDefense(hero_level, hero_arm_type, hero_final_str);
			return heroPhysicalDefense + hero_phy_def_plus;
		}

		public static double calcHeroFinalSpiritDefense(double hero_level, double hero_arm_type, double hero_final_spr, double hero_spr_def_plus)
		{
			double heroSpiritDefense = CSDispatch.calcHeroSpiritDefense(hero_level, hero_arm_type, hero_final_spr);
			return heroSpiritDefense + hero_spr_def_plus;
		}

		public static double calcHeroFinalMagicDefense(double hero_level, double hero_class, double hero_final_int, double hero_mag_def_plus)
		{
			double heroMagicDefense = CSDispatch.calcHeroMagicDefense(hero_level, hero_class, hero_final_int);
			return heroMagicDefense + hero_mag_def_plus;
		}

		/// <summary>
		/// Uses base 225 and a 22.5 vitality coefficient plus 30, then scales by arm type: 1 by
		/// 1.2, 2 by 0.9, 3 by 1.1, others unchanged. Level 10 and vit 20 give 10 * 675 / 300 + 30
		/// = 52.5, or 63 with arm type 1.
		/// </summary>
		public static double calcHeroHP(double hero_level, double hero_arm_type, double hero_final_vit)
		{
			double hp = hero_level * (225.0 + 22.5 * hero_final_vit) / (320.0 - hero_final_vit) + 30.0;
			// Truncating cast as in calcHeroPhysicalAttack; arm types 4 to 6 match no case and
			// keep the unscaled value.
			switch ((int)hero_arm_type)
			{
			case 1:
				hp *= 1.2;
				break;
			case 2:
				hp *= 0.9;
				break;
			case 3:
				hp *= 1.1;
				break;
			}
			return hp;
		}

		public static double calcHeroFinalHP(double hero_level, double hero_arm_type, double hero_final_vit, double hero_hp_plus)
		{
			double hp = CSDispatch.calcHeroHP(hero_level, hero_arm_type, hero_final_vit);
			return hp + hero_hp_plus;
		}

		/// <summary>
		/// Gives the attack interval as 320 minus speed times a factor chosen by arm type, so more
		/// speed shortens it. Class decides the factor only when the arm type is not one of 1 to 6.
		/// Arm type 4 with speed 100 gives 320 - 110 = 210.
		/// </summary>
		public static double calcHeroTTC(double hero_class, double hero_arm_type, double hero_final_spd)
		{
			double result;
			if (hero_arm_type == 1.0)
			{
				result = 320.0 - hero_final_spd * 0.8;
			}
			else if (hero_arm_type == 2.0)
			{
				result = 320.0 - hero_final_spd;
			}
			else if (hero_arm_type == 3.0)
			{
				result = 320.0 - hero_final_spd * 0.9;
			}
			else if (hero_arm_type == 4.0 || hero_arm_type == 5.0)
			{
				result = 320.0 - hero_final_spd * 1.1;
			}
			else if (hero_arm_type == 6.0)
			{
				result = 320.0 - hero_final_spd * 0.7;
			}
			else if (hero_class == HERO_CLASS_MAGICIAN)
			{
				result = 320.0 - hero_final_spd * 0.7;
			}
			else
			{
				result = 320.0 - hero_final_spd * 0.8;
			}
			return result;
		}

		public static double calcHeroFinalTTC(double hero_class, double hero_arm_type, double hero_final_spd, double hero_ttc_item)
		{
			double ttc = CSDispatch.calcHeroTTC(hero_class, hero_arm_type, hero_final_spd);
			// Divides the interval by 1 + item / 100, so a ttc item of 5 turns 210 into 200, and 0
			// leaves it unchanged.
			return ttc * (100.0 / (100.0 + hero_ttc_item));
		}

		/// <summary>
		/// Algebraically this is attack * 5 / (5 + 0.026 * defense). Zero defense passes the full
		/// attack, and non-negative defense keeps the result between zero and the attack. Defense
		/// 100 gives 5 / 7.6 ≈ 0.66, so an attack of 100 deals about 65.8.
		/// </summary>
		public static double calcHeroPhysicalDamage(double hero_final_phy_atk, double monster_phy_def)
		{
			return hero_final_phy_atk - hero_final_phy_atk * 0.026 * monster_phy_def / (5.0 + 0.026 * monster_phy_def);
		}

		public static double calcHeroSpiritDamage(double hero_final_spr_atk, double monster_spr_def)
		{
			return hero_final_spr_atk - hero_final_spr_atk * 0.026 * monster_spr_def / (5.0 + 0.026 * monster_spr_def);
		}

		public static double calcHeroMagicDamage(double hero_final_mag_atk, double monster_mag_def)
		{
			return hero_final_mag_atk - hero_final_mag_atk * 0.026 * monster_mag_def / (5.0 + 0.026 * monster_mag_def);
		}

		/// <summary>
		/// The monster-side methods apply the same reduction, using the hero's final defense in
		/// place of the monster's.
		/// </summary>
		public static double calcMonsterPhysicalDamage(double monster_phy_atk, double hero_final_phy_def)
		{
			return monster_phy_atk - monster_phy_atk * 0.026 * hero_final_phy_def / (5.0 + 0.026 * hero_final_phy_def);
		}

		public static double calcMonsterSpiritDamage(double monster_spr_atk, double hero_final_spr_def)
		{
			return monster_spr_atk - monster_spr_atk * 0.026 * hero_final_spr_def / (5.0 + 0.026 * hero_final_spr_def);
		}

		public static double calcMonsterMagicDamage(double monster_mag_atk, double hero_final_mag_def)
		{
			return monster_mag_atk - monster_mag_atk * 0.026 * hero_final_mag_def / (5.0 + 0.026 * hero_final_mag_def);
		}

		/// <summary>
		/// Fixed monster interval; dividing by it and multiplying by 100 makes monster damage per
		/// second equal to damage / 10.
		/// </summary>
		public static double calcMonsterTTC()
		{
			return 1000.0;
		}

		/// <summary>
		/// Every key read below must exist whatever the class, since a missing key makes the
		/// Dictionary indexer throw KeyNotFoundException. Each stat is totalled as base + item +
		/// bonus before any formula runs.
		/// </summary>
		public static double calcHeroDamagePerSec(Dictionary<string, double> hero, Dictionary<string, double> monster)
		{
			double level = hero["level"];
			double heroClass = hero["class"];
			double armType = hero["arm_type"];
			double finalStr = hero["str"] + hero["str_item"] + hero["str_bonus"];
			double finalSpd = hero["spd"] + hero["spd_item"] + hero["spd_bonus"];
			double finalSpr = hero["spr"] + hero["spr_item"] + hero["spr_bonus"];
			double finalInt = hero["int"] + hero["int_item"] + hero["int_bonus"];
			double phyAtkItem = hero["phy_atk_item"];
			double sprAtkItem = hero["spr_atk_item"];
			double magAtkItem = hero["mag_atk_item"];
			double ttcItem = hero["ttc_item"];
			double monsterPhyDef = monster["phy_def"];
			double monsterSprDef = monster["spr_def"];
			double monsterMagDef = monster["mag_def"];
			double damage = 0.0;
			// Knights and archers mix 75 percent physical and 25 percent spirit damage, and
			// magicians deal only magic damage. Any other class, helpers included, deals none.
			if (heroClass == HERO_CLASS_KNIGHT || heroClass == HERO_CLASS_ARCHER)
			{
				double finalPhyAtk = CSDispatch.calcHeroFinalPhysicalAttack(level, heroClass, armType, finalStr, finalSpd, finalSpr, finalInt, phyAtkItem);
				double phyDamage = CSDispatch.calcHeroPhysicalDamage(finalPhyAtk, monsterPhyDef);
				double finalSprAtk = CSDispatch.calcHeroFinalSpiritAttack(level, heroClass, armType, finalStr, finalSpd, finalSpr, finalInt, sprAtkItem);
				double sprDamage = CSDispatch.calcHeroSpiritDamage(finalSprAtk, monsterSprDef);
				damage = phyDamage * 0.75 + sprDamage * 0.25;
			}
			else if (heroClass == HERO_CLASS_MAGICIAN)
			{
				double finalMagAtk = CSDispatch.calcHeroFinalMagicAttack(level, finalInt, magAtkItem);
				double magDamage = CSDispatch.calcHeroMagicDamage(finalMagAtk, monsterMagDef);
				damage = magDamage;
			}
			else
			{
				damage = 0.0;
			}
			double ttc = CSDispatch.calcHeroFinalTTC(heroClass, armType, finalSpd, ttcItem);
			// Divides damage per attack by the interval and multiplies by 100; damage 50 with
			// interval 200 gives 25.
			return damage / ttc * 100.0;
		}

		/// <summary>
		/// Takes the monster first and the hero second, the reverse of calcHeroDamagePerSec. Speed
		/// and vitality are not read, so the hero dictionary needs fewer keys here.
		/// </summary>
		public static double calcMonsterDamagePerSec(Dictionary<string, double> monster, Dictionary<string, double> hero)
		{
			double level = hero["level"];
			double heroClass = hero["class"];
			double armType = hero["arm_type"];
			double finalStr = hero["str"] + hero["str_item"] + hero["str_bonus"];
			double finalSpr = hero["spr"] + hero["spr_item"] + hero["spr_bonus"];
			double finalInt = hero["int"] + hero["int_item"] + hero["int_bonus"];
			double phyDefItem = hero["phy_def_item"];
			double sprDefItem = hero["spr_def_item"];
			double magDefItem = hero["mag_def_item"];
			double monsterClass = monster["class"];
			double monsterPhyAtk = monster["phy_atk"];
			double monsterSprAtk = monster["spr_atk"];
			double monsterMagAtk = monster["mag_atk"];
			double damage = 0.0;
			// Only the knight monster class uses the physical and spirit mix against the hero's
			// defenses. Every other monster class deals magic damage against the hero's magic
			// defense.
			if (monsterClass == MONSTER_CLASS_KNIGHT)
			{
				double finalPhyDef = CSDispatch.calcHeroFinalPhysicalDefense(level, armType, finalStr, phyDefItem);
				double phyDamage = CSDispatch.calcMonsterPhysicalDamage(monsterPhyAtk, finalPhyDef);
				double finalSprDef = CSDispatch.calcHeroFinalSpiritDefense(level, armType, finalSpr, sprDefItem);
				double sprDamage = CSDispatch.calcMonsterSpiritDamage(monsterSprAtk, finalSprDef);
				damage = phyDamage * 0.75 + sprDamage * 0.25;
			}
			else
			{
				double finalMagDef = CSDispatch.calcHeroFinalMagicDefense(level, heroClass, finalInt, magDefItem);
				double magDamage = CSDispatch.calcMonsterMagicDamage(monsterMagAtk, finalMagDef);
				damage = magDamage;
			}
			double monsterTTC = CSDispatch.calcMonsterTTC();
			return damage / monsterTTC * 100.0;
		}

		/// <summary>
		/// Only helpers heal, at their final magic attack per interval. The early return skips the
		/// interval for other classes, but every key is still read first.
		/// </summary>
		public static double calcHeroHealPerSec(Dictionary<string, double> hero)
		{
			double level = hero["level"];
			double heroClass = hero["class"];
			double armType = hero["arm_type"];
			double finalSpd = hero["spd"] + hero["spd_item"] + hero["spd_bonus"];
			double finalInt = hero["int"] + hero["int_item"] + hero["int_bonus"];
			double magAtkItem = hero["mag_atk_item"];
			double ttcItem = hero["ttc_item"];
			double heal = 0.0;
			if (heroClass == HERO_CLASS_HELPER)
			{
				heal = CSDispatch.calcHeroFinalMagicAttack(level, finalInt, magAtkItem);
			}
			else
			{
				return 0.0;
			}
			double ttc = CSDispatch.calcHeroFinalTTC(heroClass, armType, finalSpd, ttcItem);
			return heal / ttc * 100.0;
		}

		/// <summary>
		/// Net damage per second after healing; zero or negative means healing keeps up.
		/// </summary>
		public static double calcHeroPureDamagePerSec(double monster_dps, double hero_hps)
		{
			return monster_dps - hero_hps;
		}

		/// <summary>
		/// Returns how long the hero lasts: final HP divided by net damage per second. When net
		/// damage is not positive it returns HERO_DEFAULT_ATTACK_TIME instead, so no division by
		/// zero or a negative happens. HP 52.5 against net 5 gives 10.5.
		/// </summary>
		public static double calcHeroAttackTime(Dictionary<string, double> hero, Dictionary<string, double> monster, double hero_hps)
		{
			double level = hero["level"];
			double armType = hero["arm_type"];
			double finalVit = hero["vit"] + hero["vit_item"] + hero["vit_bonus"];
			double hpPlus = hero["hp_max_item"];
			double result = 0.0;
			double monsterDamagePerSec = CSDispatch.calcMonsterDamagePerSec(monster, hero);
			double pureDamagePerSec = CSDispatch.calcHeroPureDamagePerSec(monsterDamagePerSec, hero_hps);
			if (pureDamagePerSec > 0.0)
			{
				double finalHp = CSDispatch.calcHeroFinalHP(level, armType, finalVit, hpPlus);
				result = finalHp / pureDamagePerSec;
			}
			else
			{
				result = HERO_DEFAULT_ATTACK_TIME;
			}
			return result;
		}

		/// <summary>
		/// Applies the same positive-net-damage test as calcHeroAttackTime, so the two agree on
		/// whether a rest of RECOVERY_TIME is needed or none at all.
		/// </summary>
		public static double calcHeroRestTime(Dictionary<string, double> hero, Dictionary<string, double> monster, double hero_hps)
		{
			double result = 0.0;
			double monsterDamagePerSec = CSDispatch.calcMonsterDamagePerSec(monster, hero);
			double pureDamagePerSec = CSDispatch.calcHeroPureDamagePerSec(monsterDamagePerSec, hero_hps);
			if (pureDamagePerSec > 0.0)
			{
				result = RECOVERY_TIME;
			}
			return result;
		}

		/// <summary>
		/// Fraction of time spent fighting. Attack 10.5 and rest 10 give 10.5 / 20.5 ≈ 0.51, and
		/// when healing keeps up the rest is 0 and the ratio is exactly 1.
		/// </summary>
		public static double calcHeroEfficiency(Dictionary<string, double> hero, Dictionary<string, double> monster, double hero_hps)
		{
			double attackTime = CSDispatch.calcHeroAttackTime(hero, monster, hero_hps);
			double restTime = CSDispatch.calcHeroRestTime(hero, monster, hero_hps);
			return attackTime / (attackTime + restTime);
		}

		/// <summary>
		/// Scales raw damage per second by that fraction; hero_hps comes from the caller and is
		/// only subtracted from monster damage.
		/// </summary>
		public static double calcHeroFinalDamagePerSec(Dictionary<string, double> hero, Dictionary<string, double> monster, double hero_hps)
		{
			double damagePerSec = CSDispatch.calcHeroDamagePerSec(hero, monster);
			double efficiency = CSDispatch.calcHeroEfficiency(hero, monster, hero_hps);
			return damagePerSec * efficiency;
		}
	}

	/// <summary>
	/// Rebuilds the hero's stat dictionary on every call, totals stats as the CSDispatch dictionary
	/// methods do, and forwards them. Keys missing from that dictionary throw as described above.
	/// </summary>
	public static double calcHeroFinalPhysicalAttack(uint heroCode)
	{
		Dictionary<string, double> props = HeroData.MakeHeroPropDict(heroCode);
		double level = props["level"];
		double heroClass = props["class"];
		double armType = props["arm_type"];
		double finalStr = props["str"] + props["str_item"] + props["str_bonus"];
		double finalSpd = props["spd"] + props["spd_item"] + props["spd_bonus"];
		double finalSpr = props["spr"] + props["spr_item"] + props["spr_bonus"];
		double finalInt = props["int"] + props["int_item"] + props["int_bonus"];
		double phyAtkItem = props["phy_atk_item"];
		return CSDispatch.calcHeroFinalPhysicalAttack(level, heroClass, armType, finalStr, finalSpd, finalSpr, finalInt, phyAtkItem);
	}

	/// <summary>
	/// The defense, TTC and HP wrappers read only the keys their own formula needs.
	/// </summary>
	public static double calcHeroFinalPhysicalDefense(uint heroCode)
	{
		Dictionary<string, double> props = HeroData.MakeHeroPropDict(heroCode);
		double level = props["level"];
		double armType = props["arm_type"];
		double finalStr = props["str"] + props["str_item"] + props["str_bonus"];
		double phyDefItem = props["phy_def_item"];
		return CSDispatch.calcHeroFinalPhysicalDefense(level, armType, finalStr, phyDefItem);
	}

	public static double calcHeroFinalMagicAttack(uint heroCode)
	{
		Dictionary<string, double> props = HeroData.MakeHeroPropDict(heroCode);
		double level = props["level"];
		double finalInt = props["int"] + props["int_item"] + props["int_bonus"];
		double magAtkItem = props["mag_atk_item"];
		return CSDispatch.calcHeroFinalMagicAttack(level, finalInt, magAtkItem);
	}

	public static double calcHeroFinalMagicDefense(uint heroCode)
	{
		Dictionary<string, double> props = HeroData.MakeHeroPropDict(heroCode);
		double level = props["level"];
		double heroClass = props["class"];
		double finalInt = props["int"] + props["int_item"] + props["int_bonus"];
		double magDefItem = props["mag_def_item"];
		return CSDispatch.calcHeroFinalMagicDefense(level, heroClass, finalInt, magDefItem);
	}

	public static double calcHeroFinalSpiritAttack(uint heroCode)
	{
		Dictionary<string, double> props = HeroData.MakeHeroPropDict(heroCode);
		double level = props["level"];
		double heroClass = props["class"];
		double armType = props["arm_type"];
		double finalStr = props["str"] + props["str_item"] + props["str_bonus"];
		double finalSpd = props["spd"] + props["spd_item"] + props["spd_bonus"];
		double finalSpr = props["spr"] + props["spr_item"] + props["spr_bonus"];
		double finalInt = props["int"] + props["int_item"] + props["int_bonus"];
		double sprAtkItem = props["spr_atk_item"];
		return CSDispatch.calcHeroFinalSpiritAttack(level, heroClass, armType, finalStr, finalSpd, finalSpr, finalInt, sprAtkItem);
	}

	public static double calcHeroFinalSpiritDefense(uint heroCode)
	{
		Dictionary<string, double> props = HeroData.MakeHeroPropDict(heroCode);
		double level = props["level"];
		double armType = props["arm_type"];
		double finalSpr = props["spr"] + props["spr_item"] + props["spr_bonus"];
		double sprDefItem = props["spr_def_item"];
		return CSDispatch.calcHeroFinalSpiritDefense(level, armType, finalSpr, sprDefItem);
	}

	public static double calcHeroFinalTTC(uint heroCode)
	{
		Dictionary<string, double> props = HeroData.MakeHeroPropDict(heroCode);
		double heroClass = props["class"];
		double armType = props["arm_type"];
		double finalSpd = props["spd"] + props["spd_item"] + props["spd_bonus"];
		double ttcItem = props["ttc_item"];
		return CSDispatch.calcHeroFinalTTC(heroClass, armType, finalSpd, ttcItem);
	}

	public static double calcHeroFinalHP(uint heroCode)
	{
		Dictionary<string, double> props = HeroData.MakeHeroPropDict(heroCode);
		double level = props["level"];
		double armType = props["arm_type"];
		double finalVit = props["vit"] + props["vit_item"] + props["vit_bonus"];
		double hpPlus = props["hp_max_item"];
		return CSDispatch.calcHeroFinalHP(level, armType, finalVit, hpPlus);
	}
}
