/*
 * Holds battle presentation tuning values as static fields with built-in defaults. Init replaces
 * the non-const ones from the XML text asset "BattleSetting", loaded through ResourcesBundle.
 * Numbers are parsed with the invariant culture, and colors are parsed from comma-separated RGBA
 * strings by ConvertToColor. The parsed document stays in _battleSettingDoc so that IsBluntHitHero
 * can query it later, which means Init must run before any call to IsBluntHitHero.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Globalization;
using System.Collections.Generic;

public class BattleSetting
{
	//戦闘演出
	public static XmlDocument _battleSettingDoc = null;
	public const float kHitMoveDur = 0.15f; 			//ヒット時の移動時間

	public const float kDamageExShowTime = 0.5f;

	public const int kClassType_Warrior = 1, kClassType_Specialist = 2, kClassType_Magician = 3, kClassType_Supporter = 4;
	// db_hero arm_type
	public const int kWeaponType_Sword = 1, kWeaponType_Pole = 2, kWeaponType_Axe = 3, kWeaponType_Spear = 4, kWeaponType_MagicCap = 5, kWeaponType_Bow = 6, kWeaponType_Staff = 7, kWeaponType_Book = 8, kWeaponType_MagicBook = 9;
	public const int kUnitChunkMaxSize = 5, kUnitActionSelectionMaxSize = 2;
	// viewer action display_type
	public const string kAttackName_GroupHit_GroupHit = "Atk_GroupHit_GroupHit", kAttackName_Plus_Hit = "Atk_(Hit)+", kAttackName_Hit_Plus = "(Atk_Hit)+";

	//HeroActPart
	public static float kHeroActPartMoveDur = 0.3f;						//移動の時間
	public const float kHeroActPartHighlightMovableCellDur = 0.3f;		//移動アクションができるセルをハイライトさせます
	public const float kHeroActPartHighlightMovePathCellDur = 0.3f;		//移動ルートをハイライトさせます
	public const float kHeroActPartHighlightTargetableCellDur = 0.5f; 	//対象選択時ができるセルをハイライトさせます
	public const float kHeroActPartHighlightTargetDur = 0.5f;			//対象をハイライトさせます
	public const float kHeroActPartTurnStartDur = 0.2f;					//ターンスタート演出の時間

	//基本
	public static Color kMoveCellColor = new Color(0, 0.2f, 1, 1);
	public static Color kAtackableCellColor = new Color(0.3f, 0.3f, 0.3f, 1);
	public static Color kSelectedTargetCellColor = new Color(1, 0, 0, 1);
	public static Color kSkillRangeCellColor = new Color(0.6f, 0, 0, 1);

	public static Color kSelectedTargetCellColor_Supporter = Color.white;

	public static Color kDarkForManualSelectionColor = new Color(0.25f, 0.25f, 0.25f, 1);

	/// <summary>
	/// Default used until Init reads the rate attribute of normal_play.
	/// </summary>
	public static double kNormalPlayTimeScale = 1;

	/// <summary>
	/// The display text and the rate below both come from the fast_play element in Init.
	/// </summary>
	public static string kAutoFastPlayTimeText = "2";
	public static double kAutoFastPlayTimeScale = 2;

	/// <summary>
	/// These five defaults are replaced by attributes of the battle_prepare element in Init.
	/// </summary>
	public static float kBattlePreparePreSpaceTime = 1.0f;
	public static float kBattlePreparePostSpaceTime = 1.0f;
	public static float kBattlePrepareAppearGapTime = 0.1f;
	public static float kBattlePrepareZRecoverTime = 0.2f;
	public static float kBattlePrepareUI_StartFight_modTime = 0;
	
	/// <summary>
	/// These four defaults are replaced by attributes of the skill_start_fx element in Init.
	/// </summary>
	public static float kSkillStartFxActHeroModelScale = 1.155f;
	public static float kSkillStartFxTimeScale = 0.5f;
	public static float kSkillStartFxDurSec = 0.5f;
	public static Color kSkillStartFxDarkColor = new Color(0.25f, 0.25f, 0.25f, 1);
	
	public static void Init()
	{
		Util.Assert(_battleSettingDoc == null, string.Empty);

		// The as cast yields null for any other asset type, in which case the textAsset.text
		// access below throws.
		TextAsset textAsset = ResourcesBundle.Load("BattleSetting", typeof(TextAsset)) as TextAsset;

		_battleSettingDoc = new XmlDocument();
		_battleSettingDoc.LoadXml(textAsset.text);

		var rootNode = _battleSettingDoc.DocumentElement;

		// A missing element or attribute gives null here and ends in a NullReferenceException. The
		// invariant culture makes a value like "1.5" parse with a period on any device locale, so
		// rate="2" gives 2.0.
		kNormalPlayTimeScale = Convert.ToDouble(rootNode["normal_play"].Attributes["rate"].Value, CultureInfo.InvariantCulture);

		kAutoFastPlayTimeText = rootNode["fast_play"].Attributes["text"].Value;
		kAutoFastPlayTimeScale = Convert.ToDouble(rootNode["fast_play"].Attributes["rate"].Value, CultureInfo.InvariantCulture);

		{
			var preNode = rootNode["battle_prepare"];

			kBattlePreparePreSpaceTime = System.Convert.ToSingle(preNode.Attributes["pre_space_time"].Value, CultureInfo.InvariantCulture);
			kBattlePreparePostSpaceTime = System.Convert.ToSingle(preNode.Attributes["post_space_time"].Value, CultureInfo.InvariantCulture);
			kBattlePrepareAppearGapTime = System.Convert.ToSingle(preNode.Attributes["hero_appear_gap_time"].Value, CultureInfo.InvariantCulture);
			kBattlePrepareZRecoverTime = System.Convert.ToSingle(preNode.Attributes["hero_z_recover_time"].Value, CultureInfo.InvariantCulture);
			kBattlePrepareUI_StartFight_modTime = System.Convert.ToSingle(preNode.Attributes["ui_start_fight_mod_time"].Value, CultureInfo.InvariantCulture);
		}

		{
			kSkillStartFxActHeroModelScale = System.Convert.ToSingle(rootNode["skill_start_fx"].Attributes["act_hero_model_scale"].Value, CultureInfo.InvariantCulture);
			kSkillStartFxTimeScale = System.Convert.ToSingle(rootNode["skill_start_fx"].Attributes["time_scale"].Value, CultureInfo.InvariantCulture);
			kSkillStartFxDurSec = System.Convert.ToSingle(rootNode["skill_start_fx"].Attributes["dur_sec"].Value, CultureInfo.InvariantCulture);
			// The attribute name is read exactly as "dart_color_rgba", so the XML must use that
			// spelling.
			kSkillStartFxDarkColor = ConvertToColor(rootNode["skill_start_fx"].Attributes["dart_color_rgba"].Value);
		}

		// Each of these elements carries an rgba attribute of four comma-separated numbers.
		kMoveCellColor							= ConvertToColor(rootNode["move_cell_color"].Attributes["rgba"].Value);
		kAtackableCellColor						= ConvertToColor(rootNode["attack_range_cell_color"].Attributes["rgba"].Value);
		kSelectedTargetCellColor				= ConvertToColor(rootNode["target_cell_color"].Attributes["rgba"].Value);
		kSkillRangeCellColor					= ConvertToColor(rootNode["skill_range_cell_color"].Attributes["rgba"].Value);
		kSelectedTargetCellColor_Supporter		= ConvertToColor(rootNode["supporter_target_cell_color"].Attributes["rgba"].Value);
		kDarkForManualSelectionColor			= ConvertToColor(rootNode["manual_battle_action_selection_dart_color"].Attributes["rgba"].Value);

		kHeroActPartMoveDur = System.Convert.ToSingle(rootNode["hero_action"].Attributes["move_dur"].Value, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Splits the string on commas and reads the first four pieces as red, green, blue and alpha.
	/// For example, "0,0.2,1,1" gives the same color as the default kMoveCellColor. Fewer than four
	/// pieces throw on the missing index, and extra pieces are ignored.
	/// </summary>
	private static Color ConvertToColor(string rgba)
	{
		List<string> col = Util.Split(rgba, ",");

		return new Color(System.Convert.ToSingle(col[0], CultureInfo.InvariantCulture), System.Convert.ToSingle(col[1], CultureInfo.InvariantCulture), System.Convert.ToSingle(col[2], CultureInfo.InvariantCulture), System.Convert.ToSingle(col[3], CultureInfo.InvariantCulture));
	}

	/**
	* 鈍器で叩くヒーローかどうか
	* @param heroPersonCode ヒーローのpersonCode
	* @return true:　鈍器で叩くキャラクター
	*         false: 鈍器で叩かないキャラクター
	*/
	public static bool IsBluntHitHero(uint heroPersonCode)
	{
		XmlNode root = _battleSettingDoc.DocumentElement;
		// Builds an XPath that matches a hero element whose person_code attribute text equals the
		// decimal form of the code. For example, 1203 gives hero[@person_code='1203']. The match
		// is on text, so a padded value like '01203' would not match.
		var hero = root.SelectSingleNode(string.Format("./blunt_hit_hero_list/hero[@person_code='{0}']", heroPersonCode));
		
		// Any matching node means true. A missing list or no matching entry gives false.
		if(hero != null)
		{
			return true;
		}
		
		return false;
	}
}
