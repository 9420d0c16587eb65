/*
 * Fills an item info panel's labels with the item's name, grade, type and attribute lines for a
 * given enhancement level. UpdateEnchantInfo reads descriptive fields from the item table by item
 * code, and attribute values by a key built from code and level. It converts type codes to display
 * names through ItemUtil and writes the results into named UILabel children of the info transform.
 * The constructor and Init do nothing.
 */
using System;
using UnityEngine;

public class EnchantInfoWidget : BaseWidget
{
	public EnchantInfoWidget()
	{
	}

	public void Init()
	{
	}

	/// <summary>
	/// With a null itemData, all seven labels are set to empty strings.
	/// </summary>
	public static void UpdateEnchantInfo(ItemData.Item itemData, int itemLevel, Transform itemNameLabelTr, Transform itemInfoLabelTr, Transform enchantPriceLabelTr)
	{
		string itemName = string.Empty;
		string itemType = string.Empty;
		string itemGrade = string.Empty;
		string mainType = string.Empty;
		string mainValue = string.Empty;
		string subText = string.Empty;
		string sub1Type = string.Empty;
		string sub1Value = string.Empty;
		string sub2Type = string.Empty;
		string sub2Value = string.Empty;
		string specialText = string.Empty;
		string special1Type = string.Empty;
		string special1Value = string.Empty;
		string special2Type = string.Empty;
		string special2Value = string.Empty;
		if (itemData != null)
		{
			// Upgrade values are keyed by code and level together, so the main, sub and special
			// values change with level. Name, type, grade and attribute types come from the code
			// alone.
			string upgradeKey = TableData.MakeKey(itemData._code.ToString(), itemLevel.ToString(), null);
			if (itemLevel > 0)
			{
				// Levels above zero are appended, so a level 3 item shows its name followed by
				// (+3).
				itemName = string.Format("{0}(+{1})", ItemUtil.GetStrValue(itemData._code.ToString(), ItemUtil.DbAtrbBase.name), itemLevel);
			}
			else
			{
				itemName = ItemUtil.GetStrValue(itemData._code.ToString(), ItemUtil.DbAtrbBase.name);
			}
			itemType = ItemUtil.GetStrValue(itemData._code.ToString(), ItemUtil.DbAtrbBase.type);
			// The stored type must parse as an integer, or Convert.ToInt32 throws FormatException.
			itemType = ItemUtil.GetItemTypeName(Convert.ToInt32(itemType));
			itemGrade = ItemUtil.GetStrValue(itemData._code.ToString(), ItemUtil.DbAtrbBase.grade);
			itemGrade = ItemUtil.GetItemGradeName(itemGrade);
			mainType = ItemUtil.GetStrValue(itemData._code.ToString(), ItemUtil.DbAtrbBase.mType);
			mainType = ItemUtil.GetAtrbTypeName(mainType);
			mainValue = ItemUtil.GetStrValue(upgradeKey, ItemUtil.DbAtrbUpgrade.main);
			sub1Type = ItemUtil.GetStrValue(itemData._code.ToString(), ItemUtil.DbAtrbBase.sb1Type);
			sub1Type = ItemUtil.GetAtrbTypeName(sub1Type);
			sub1Value = ItemUtil.GetStrValue(upgradeKey, ItemUtil.DbAtrbUpgrade.sb1);
			// A type whose display name is "0" marks an empty slot and is skipped. Each filled
			// slot appends a space, the type name and +value, so two sub stats give text such as "
			// A +5 B +3", with a leading space.
			if (sub1Type != "0")
			{
				subText = string.Format("{0} {1} +{2}", subText, sub1Type, sub1Value);
			}
			sub2Type = ItemUtil.GetStrValue(itemData._code.ToString(), ItemUtil.DbAtrbBase.sb2Type);
			sub2Type = ItemUtil.GetAtrbTypeName(sub2Type);
			sub2Value = ItemUtil.GetStrValue(upgradeKey, ItemUtil.DbAtrbUpgrade.sb2);
			if (sub2Type != "0")
			{
				subText = string.Format("{0} {1} +{2}", subText, sub2Type, sub2Value);
			}
			// Special attributes follow the same pattern into specialText.
			special1Type = ItemUtil.GetStrValue(itemData._code.ToString(), ItemUtil.DbAtrbBase.sp1Type);
			special1Type = ItemUtil.GetAtrbTypeName(special1Type);
			special1Value = ItemUtil.GetStrValue(upgradeKey, ItemUtil.DbAtrbUpgrade.sp1);
			if (special1Type != "0")
			{
				specialText = string.Format("{0} {1} +{2}", specialText, special1Type, special1Value);
			}
			special2Type = ItemUtil.GetStrValue(itemData._code.ToString(), ItemUtil.DbAtrbBase.sp2Type);
			special2Type = ItemUtil.GetAtrbTypeName(special2Type);
			special2Value = ItemUtil.GetStrValue(upgradeKey, ItemUtil.DbAtrbUpgrade.sp2);
			if (special2Type != "0")
			{
				specialText = string.Format("{0} {1} +{2}", specialText, special2Type, special2Value);
			}
		}
		// Child labels are found by name on every call, so the panel must keep these exact child
		// names.
		itemInfoLabelTr.FindChild("Label_Name").GetComponent<UILabel>().text = itemName;
		itemInfoLabelTr.FindChild("Label_MainType").GetComponent<UILabel>().text = mainType;
		itemInfoLabelTr.FindChild("Label_MainValue").GetComponent<UILabel>().text = mainValue;
		itemInfoLabelTr.FindChild("Label_Sub").GetComponent<UILabel>().text = subText;
		itemInfoLabelTr.FindChild("Label_Spc").GetComponent<UILabel>().text = specialText;
		itemInfoLabelTr.FindChild("Label_Grade").GetComponent<UILabel>().text = itemGrade;
		itemInfoLabelTr.FindChild("Label_Type").GetComponent<UILabel>().text = itemType;
	}
}
