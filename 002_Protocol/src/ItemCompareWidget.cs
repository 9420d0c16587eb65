/*
 * Shows the stat-by-stat difference between an equipped item and a candidate item in a label under
 * a root transform. Init stores the root, SetActive either fills and shows the panel or hides it,
 * and Uninit drops the root reference.
 */
using System.Collections;
using UnityEngine;

public class ItemCompareWidget : BaseWidget
{
	private Transform _rootTr;

	public ItemCompareWidget()
	{
	}

	/// <summary>
	/// Must run before SetActive, which uses the stored root in both branches.
	/// </summary>
	public void Init(Transform rootTr)
	{
		this._rootTr = rootTr;
	}

	public override void Uninit()
	{
		this._rootTr = null;
		base.Uninit();
	}

	/// <summary>
	/// The panel is shown only when active is true and an old item is given, and a new item is then
	/// expected too. Every other case hides it.
	/// </summary>
	public void SetActive(bool active, ItemData.Item oldEquipItemData = null, ItemData.Item newEquipItemData = null)
	{
		if (active && oldEquipItemData != null)
		{
			Util.Assert(newEquipItemData != null, string.Empty);
			this._rootTr.gameObject.SetActive(true);
			ItemUtil.DbAtrbUpgrade[] stats = new ItemUtil.DbAtrbUpgrade[]
			{
				ItemUtil.DbAtrbUpgrade.main,
				ItemUtil.DbAtrbUpgrade.sb1,
				ItemUtil.DbAtrbUpgrade.sb2,
				ItemUtil.DbAtrbUpgrade.sp1,
				ItemUtil.DbAtrbUpgrade.sp2
			};
			Hashtable diffs = new Hashtable();
			for (int i = 0; i < stats.Length; i++)
			{
				string newKey = TableData.MakeKey(newEquipItemData._code.ToString(), newEquipItemData._level.ToString(), null);
				// Reads each stat's type from the DbAtrbUpgrade member one below that stat, using
				// the new item's code and level as the key. Empty names and "0" are skipped.
				string typeName = ItemUtil.GetStrValue(newKey, stats[i] - 1);
				typeName = ItemUtil.GetAtrbTypeName(typeName);
				if (typeName.Length > 0 && typeName != "0")
				{
					float value = ItemUtil.GetIntValue(newKey, stats[i]);
					// The assert states that a stat type appears at most once per item; a repeated
					// key would make Hashtable.Add throw.
					Util.Assert(!diffs.ContainsKey(typeName), string.Empty);
					diffs.Add(typeName, value);
				}
			}
			for (int j = 0; j < stats.Length; j++)
			{
				string oldKey = TableData.MakeKey(oldEquipItemData._code.ToString(), oldEquipItemData._level.ToString(), null);
				string oldTypeName = ItemUtil.GetStrValue(oldKey, stats[j] - 1);
				oldTypeName = ItemUtil.GetAtrbTypeName(oldTypeName);
				if (oldTypeName.Length > 0 && oldTypeName != "0")
				{
					float oldValue = ItemUtil.GetIntValue(oldKey, stats[j]);
					if (diffs.ContainsKey(oldTypeName))
					{
						// Stats on both items become new minus old, while stats only on the old
						// item become negative; old 5 with no match gives -5.
						float value = (float)diffs[oldTypeName] - oldValue;
						diffs[oldTypeName] = value;
					}
					else
					{
						diffs.Add(oldTypeName, -oldValue);
					}
				}
			}
			string text = string.Empty;
			// Hashtable enumeration order is undefined, so lines may not follow stat order. Zero
			// and positive differences get a "+", and negatives keep their own minus sign.
			foreach (DictionaryEntry dictionaryEntry in diffs)
			{
				string statName = dictionaryEntry.Key as string;
				float diff = (float)dictionaryEntry.Value;
				string sign = "+";
				if (diff < 0f)
				{
					sign = string.Empty;
				}
				text += string.Format("{0} {1}{2}\n", statName, sign, diff.ToString());
			}
			this._rootTr.FindChild("stat_info").GetComponent<UILabel>().text = text;
		}
		else
		{
			this._rootTr.gameObject.SetActive(false);
		}
	}
}
