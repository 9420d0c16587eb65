using UnityEngine;

/// <summary>
/// The blacksmith; it opens on its enchant tab for the item of ItemEnchantPage.ActiveSelectItemId.
/// Opened over another page (the hero page), it goes back there when closed.
/// </summary>
public class ShopBlacksmithPage : BasePage
{
	GameObject _pageGo;
	ItemEnchantPage _itemEnchantPage;
	string _returnPageName;

	public override string GetPageName()
	{
		return "ShopBlacksmithPage";
	}

	public override void Init()
	{
		base.Init();
		_pageGo = Util.AddUiPage("UiPage/UI_ShopBlacksmithPage");
		_itemEnchantPage = new ItemEnchantPage();
		_itemEnchantPage.Init(_pageGo.transform.Find("Anchor/Page_Enchant").gameObject);
		_pageGo.SetActive(false);
	}

	public override void Uninit()
	{
		if (!_isInit)
			return;
		base.Uninit();
		_itemEnchantPage.Uninit();
		Object.Destroy(_pageGo);
		_pageGo = null;
	}

	public override void Activate()
	{
		if (!_isInit)
			Init();
		base.Activate();
		_returnPageName = UiUtil.PreviousPage != null ? "HeroPage" : "CampMainPage";
		_pageGo.SetActive(true);
		_itemEnchantPage.Active();
		CommonUi._topUiOfCampPage.Active(_pageGo.layer, TextMacro.TextUI.Text_대장간);
	}

	public override void Deactivate()
	{
		base.Deactivate();
		_itemEnchantPage.Deactive();
		CommonUi._topUiOfCampPage.Deactive();
		_pageGo.SetActive(false);
	}

	public override bool OnGameEvent(Pj1.GameEvent gameEvent, object eventData)
	{
		return IsActive() && _itemEnchantPage.OnGameEvent(gameEvent, eventData);
	}

	public override void OnClick(GameObject uiObj)
	{
		if (!IsActive())
			return;
		if (uiObj.name == "Bn_Close")
			Close();
		else
			_itemEnchantPage.OnClick(uiObj);
	}

	public override void Close()
	{
		SetNextPage(_returnPageName);
	}
}
