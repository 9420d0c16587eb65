using UnityEngine;

/// <summary>
/// The cash shop, opened on the tab set in _tabPage (Invalid: the first tab, gold).
/// </summary>
public class ShopCashPage : BasePage
{
	public enum Tab
	{
		Invalid,
		Gold,
	}

	public Tab _tabPage = Tab.Invalid;
	GameObject _pageGo;

	public override string GetPageName()
	{
		return "ShopCashPage";
	}

	public override void Init()
	{
		base.Init();
		_pageGo = Util.AddUiPage("UiPage/UI_ShopCashPage");
		_pageGo.SetActive(false);
	}

	public override void Uninit()
	{
		if (!_isInit)
			return;
		base.Uninit();
		Object.Destroy(_pageGo);
		_pageGo = null;
	}

	public override void Activate()
	{
		if (!_isInit)
			Init();
		base.Activate();
		if (_tabPage == Tab.Invalid)
			_tabPage = Tab.Gold;
		ShowTab(_tabPage);
		_pageGo.SetActive(true);
		CommonUi._topUiOfCampPage.Active(_pageGo.layer, TextMacro.TextUI.Text_상점);
	}

	public override void Deactivate()
	{
		base.Deactivate();
		_tabPage = Tab.Invalid;
		CommonUi._topUiOfCampPage.Deactive();
		_pageGo.SetActive(false);
	}

	void ShowTab(Tab tab)
	{
		_tabPage = tab;
		foreach (Tab t in new Tab[] { Tab.Gold })
		{
			_pageGo.transform.Find(string.Format("Anchor/Tab_Bn/Bn_{0}", t)).gameObject.SetActive(t != tab);
			_pageGo.transform.Find(string.Format("Anchor/Tab_Bn/Bn_{0}_On", t)).gameObject.SetActive(t == tab);
			_pageGo.transform.Find(string.Format("Anchor/Page_{0}", t)).gameObject.SetActive(t == tab);
		}
	}

	public override void OnClick(GameObject uiObj)
	{
		if (!IsActive())
			return;
		if (uiObj.name == "Bn_Close")
			Close();
		else if (uiObj.name == "Bn_Gold")
			ShowTab(Tab.Gold);
	}

	/// <summary>
	/// As the other camp pages: back to the camp main page.
	/// </summary>
	public override void Close()
	{
		if (UiUtil.PreviousPage != null)
			Deactivate();
		SetNextPage("CampMainPage");
	}
}
