using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Item rules read from db_itemBase (key: item code) and db_itemUpgrade (key: code_level).
/// Item types: 1-9 the weapons of the same hero arm types, 10 shield, 11 helmet, 12 armour,
/// 13 accessory. A type column holds an Atrb number, 0 for an empty slot.
/// </summary>
public class ItemUtil
{
	public enum Atrb
	{
		None = 0,
		힘, 민, 기, 지, 체,
		생명, 공속, 물공, 마공, 필공, 물방, 마방, 필방,
	}

	// Property / text key of each Atrb, in Atrb order.
	public static readonly string[] kAtrbKeyList = { "", "str", "spd", "spr", "int", "vit",
		"hp_max", "ttc", "phy_atk", "mag_atk", "spr_atk", "phy_def", "mag_def", "spr_def" };

	public enum DbAtrbBase { name, type, grade, reqLv, icon, mType, sb1Type, sb2Type, sp1Type, sp2Type }

	// Each type column sits just before its value column (ItemCompareWidget relies on it).
	public enum DbAtrbUpgrade { mType, main, sb1Type, sb1, sb2Type, sb2, sp1Type, sp1, sp2Type, sp2 }

	public static readonly string[] kPartStrList = { "rarm", "larm", "head", "body", "acc" };

	const int kShield = 10;
	const int kHelmet = 11;
	const int kArmour = 12;
	const int kAccessory = 13;

	public static string GetStrValue(string key, DbAtrbBase atrb)
	{
		return TableData.GetStr("db_itemBase", key, atrb.ToString());
	}

	public static int GetIntValue(string key, DbAtrbBase atrb)
	{
		return TableData.GetInt("db_itemBase", key, atrb.ToString());
	}

	public static string GetStrValue(string key, DbAtrbUpgrade atrb)
	{
		return TableData.GetStr("db_itemUpgrade", key, atrb.ToString());
	}

	public static int GetIntValue(string key, DbAtrbUpgrade atrb)
	{
		return TableData.GetInt("db_itemUpgrade", key, atrb.ToString());
	}

	public static string GetAtrbTypeName(Atrb atrb)
	{
		return TableData.GetStr("db_text_ui", "stat_" + kAtrbKeyList[(int)atrb], "text");
	}

	/// <summary>
	/// A type cell as text; "0" and "" (no attribute) are returned as they are.
	/// </summary>
	public static string GetAtrbTypeName(string type)
	{
		if (type.Length == 0 || type == "0")
			return type;
		return GetAtrbTypeName((Atrb)Convert.ToInt32(type));
	}

	public static string GetItemGradeName(string grade)
	{
		return TableData.GetStr("db_text_ui", "item_grade_" + grade, "text");
	}

	public static string GetItemTypeName(int itemType)
	{
		return TableData.GetStr("db_text_ui", "item_type_" + itemType, "text");
	}

	public static int GetItemType(ItemData.Item item)
	{
		return GetIntValue(item._code.ToString(), DbAtrbBase.type);
	}

	public static string GetItemGradeSpriteName(uint itemCode, int itemLevel)
	{
		return string.Format("item_grade_{0}", GetIntValue(itemCode.ToString(), DbAtrbBase.grade));
	}

	public static string GetItemGradeSlotName(uint itemCode)
	{
		return string.Format("item_slot_{0}", GetIntValue(itemCode.ToString(), DbAtrbBase.grade));
	}

	public static string GetItemSpriteName(UISprite sprite, uint itemCode)
	{
		return GetStrValue(itemCode.ToString(), DbAtrbBase.icon);
	}

	// The generic icon of a type, shown for locked items.
	public static string GetItemSpriteNameAsType(int itemType)
	{
		return string.Format("item_type_{0}", itemType);
	}

	public static void SetItemIconFromCode(UITexture texture, string itemCode)
	{
		Util.SetItemIcon(texture, GetStrValue(itemCode, DbAtrbBase.icon), UIDrawCall.Clipping.AlphaClip);
	}

	public static void UnloadItemIcon(UITexture texture)
	{
		if (texture == null)
			return;
		texture.mainTexture = null;
		texture.material = null;
	}

	public static void SetItemTxurColor(UITexture texture, uint itemCode)
	{
		texture.color = Color.white;
	}

	// Rare (4) and better items light their frame.
	public static void SetItemFrameLight(UISprite sprite, int grade)
	{
		sprite.spriteName = string.Format("item_light_{0}", grade);
		sprite.gameObject.SetActive(grade >= 4);
	}

	// Enchant levels 1-4, 5-8 and 9-12 have their own badge.
	public static void SetItemLvBg(UISprite sprite, int level)
	{
		sprite.spriteName = string.Format("item_lv_{0}", (Math.Max(level, 1) - 1) / 4 + 1);
	}

	public static int GetPartType(string part)
	{
		return Array.IndexOf(kPartStrList, part);
	}

	static bool IsWeapon(int itemType)
	{
		return itemType >= 1 && itemType < kShield;
	}

	/// <summary>
	/// Weapons only of the hero's arm type; a shield for sword (1) and chain sword (9) heroes;
	/// helmet, armour and accessory for every class.
	/// </summary>
	public static bool IsEquipableItem(int classType, int armType, int itemType)
	{
		if (IsWeapon(itemType))
			return itemType == armType;
		if (itemType == kShield)
			return armType == 1 || armType == 9;
		return itemType >= kHelmet && itemType <= kAccessory;
	}

	/// <summary>
	/// Also checks the part: the right arm takes the weapon, the left arm the shield or, for
	/// axe (2) and cutlass (7) heroes, a second weapon.
	/// </summary>
	public static bool IsEquipableItem(int classType, int armType, int partType, int itemType)
	{
		if (!IsEquipableItem(classType, armType, itemType))
			return false;
		switch (partType < 0 ? string.Empty : kPartStrList[partType])
		{
			case "rarm": return IsWeapon(itemType);
			case "larm": return itemType == kShield || (IsWeapon(itemType) && (armType == 2 || armType == 7));
			case "head": return itemType == kHelmet;
			case "body": return itemType == kArmour;
			case "acc": return itemType == kAccessory;
		}
		return false;
	}

	public static string GetPart(int itemType)
	{
		if (IsWeapon(itemType)) return "rarm";
		if (itemType == kShield) return "larm";
		if (itemType == kHelmet) return "head";
		if (itemType == kArmour) return "body";
		if (itemType == kAccessory) return "acc";
		return string.Empty;
	}

	/// <summary>
	/// The part an item goes to on this hero: a second weapon of a two-weapon hero goes to the
	/// left arm when the right one is taken and the left one free.
	/// </summary>
	public static string GetPart(uint heroId, int armType, int itemType)
	{
		if (IsWeapon(itemType) && (armType == 2 || armType == 7)
			&& GameData.GetEqItemData(heroId, "rarm") != null && GameData.GetEqItemData(heroId, "larm") == null)
			return "larm";
		return GetPart(itemType);
	}

	public static ArrayList GetAvailablePartStrList(HeroData.Hero hero, ItemData.Item item)
	{
		ArrayList parts = new ArrayList();
		int itemType = GetItemType(item);
		for (int i = 0; i < kPartStrList.Length; ++i)
		{
			if (IsEquipableItem(hero._classType, hero._armType, i, itemType))
				parts.Add(kPartStrList[i]);
		}
		return parts;
	}

	/// <summary>
	/// Attribute totals of the items: the enchant-level values of their attribute slots and,
	/// with polish, their polish options.
	/// </summary>
	public static Dictionary<Atrb, int> GetAtrbSum(List<ItemData.Item> itemList, bool withItem, bool withPolish)
	{
		Dictionary<Atrb, int> sum = new Dictionary<Atrb, int>();
		if (!withItem)
			return sum;
		DbAtrbUpgrade[] values = { DbAtrbUpgrade.main, DbAtrbUpgrade.sb1, DbAtrbUpgrade.sb2, DbAtrbUpgrade.sp1, DbAtrbUpgrade.sp2 };
		foreach (ItemData.Item item in itemList)
		{
			string key = TableData.MakeKey(item._code.ToString(), item._level.ToString());
			foreach (DbAtrbUpgrade value in values)
				AddAtrb(sum, GetIntValue(key, value - 1), GetIntValue(key, value));
			if (withPolish)
			{
				foreach (Polish polish in item.GetPolish())
					AddAtrb(sum, polish.Type, polish.Value);
			}
		}
		return sum;
	}

	static void AddAtrb(Dictionary<Atrb, int> sum, int type, int value)
	{
		if (type <= 0 || type >= kAtrbKeyList.Length)
			return;
		int old;
		sum.TryGetValue((Atrb)type, out old);
		sum[(Atrb)type] = old + value;
	}

	/// <summary>
	/// The hero's power wearing these items: its attack (physical for classes 1 and 2, magic
	/// otherwise), special attack, the three defences and a tenth of its hp.
	/// </summary>
	public static int GetTotalPower(List<ItemData.Item> itemList, HeroData.Hero hero, int classType)
	{
		Dictionary<Atrb, string> stat = Formula.GetHtCoreFinalStat(hero, itemList, true, true, true);
		Atrb attack = (classType == BattleSetting.kClassType_Warrior || classType == BattleSetting.kClassType_Specialist) ? Atrb.물공 : Atrb.마공;
		int power = Convert.ToInt32(stat[Atrb.생명]) / 10;
		foreach (Atrb atrb in new Atrb[] { attack, Atrb.필공, Atrb.물방, Atrb.마방, Atrb.필방 })
			power += Convert.ToInt32(stat[atrb]);
		return power;
	}
}
