using UnityEngine;

/// <summary>
/// The shop, opened on the tab set in _tabPage (Invalid: the first tab, gold). The gold tab buys
/// gold from the store (Bn_Cash_N: N gold); the Etc tab spends gold on silver, food, a marker and a
/// scoch stone at the server's prices, asking to go to the gold tab when the gold is too little.
/// </summary>
public class ShopCashPage : BasePage
{
	public enum Tab
	{
		Invalid,
		Gold,
		Etc,
	}

	const int kSilverGold = 10, kFoodGold = 10, kMarkerGold = 10, kStoneGold = 20;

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
		base.Activate();
		if (_tabPage == Tab.Invalid)
			_tabPage = Tab.Gold;
		ShowTab(_tabPage);
		_pageGo.SetActive(true);
		CommonUi._topUiOfCampPage.Active(_pageGo.layer, TextMacro.TextUI.Text_상점);
		CommonUi._topUiOfCampPage.ActiveCashInfo();
		CommonUi._topUiOfCampPage.ActiveScochStonePoint();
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
		foreach (Tab t in new Tab[] { Tab.Gold, Tab.Etc })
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
		int gold;
		switch (uiObj.name)
		{
		case "Bn_Close": Close(); break;
		case "Bn_Gold": ShowTab(Tab.Gold); break;
		case "Bn_Etc": ShowTab(Tab.Etc); break;
		case "Bn_BuySilver": Buy(kSilverGold, "silver_buy", Protocol.SilverBuy.MakeInput(kSilverGold)); break;
		case "Bn_BuyFood": Buy(kFoodGold, "food_buy", Protocol.FoodBuy.MakeInput("full", kFoodGold.ToString())); break;
		case "Bn_BuyMarker": Buy(kMarkerGold, "marker_buy", Protocol.MarkerBuy.MakeInput(1)); break;
		case "Bn_BuyStone": Buy(kStoneGold, "scoch_stone_buy", Protocol.ScochStoneBuy.MakeInput(1)); break;
		default:
			if (uiObj.name.StartsWith("Bn_Cash_") && int.TryParse(uiObj.name.Substring("Bn_Cash_".Length), out gold))
				HtPurchase_gold_buy.Request_gold_buy(HtPID.GetGoldProductName(gold, false), OnGoldBuyFinished);
			break;
		}
	}

	void Buy(int gold, string phpName, System.Xml.XmlDocument input)
	{
		if (GameData._userData._gold < gold)
			CommonUi._basicMsgBox.Activate(ResultMsgBox, 70);
		else
			Pj1.RequestWww(phpName, input, true);
	}

	void ResultMsgBox(BasicMsgBox.Button btn, object data1, object data2)
	{
		if (btn == BasicMsgBox.Button.Button02)
			ShowTab(Tab.Gold);
	}

	void OnGoldBuyFinished(bool isSuccess)
	{
		if (!isSuccess)
			CommonUi._basicMsgBox.Activate(null, 134);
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
