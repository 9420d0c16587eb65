using System.Xml;
using UnityEngine;

/// <summary>
/// The enchant tab of the blacksmith: the item of ActiveSelectItemId (-1: none) with its stats
/// now and at the next enchant level, and Bn_Enchant asking the server to enchant it.
/// </summary>
public class ItemEnchantPage
{
	public static int ActiveSelectItemId = -1;

	const int kMaxLevel = 13;
	GameObject _go;

	public void Init(GameObject go)
	{
		_go = go;
	}

	public void Uninit()
	{
		_go = null;
	}

	public void Active()
	{
		_go.SetActive(true);
		Draw();
	}

	public void Deactive()
	{
		ActiveSelectItemId = -1;
		_go.SetActive(false);
	}

	void Draw()
	{
		ItemData.Item item = GameData.GetEqItemData((uint)ActiveSelectItemId);
		Transform tr = _go.transform;
		tr.Find("Item").gameObject.SetActive(item != null);
		if (item != null)
			new HtItem().SetItem(tr.Find("Item").gameObject, item);
		EnchantInfoWidget.UpdateEnchantInfo(item, item != null ? item._level : 0, null, tr.Find("Info_Cur"), null);

		bool canEnchant = item != null && item._level < kMaxLevel && item.IsBoostAvailable();
		EnchantInfoWidget.UpdateEnchantInfo(canEnchant ? item : null, canEnchant ? item._level + 1 : 0, null, tr.Find("Info_Next"), null);
		tr.Find("Bn_Enchant").gameObject.SetActive(canEnchant);
	}

	public void OnClick(GameObject uiObj)
	{
		if (uiObj.name == "Bn_Enchant" && ActiveSelectItemId != -1)
			Pj1.RequestWww("item_upgrade", Protocol.ItemUpgrade.MakeInput((uint)ActiveSelectItemId), true);
	}
}
