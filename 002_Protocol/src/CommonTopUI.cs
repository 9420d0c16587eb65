using UnityEngine;

/// <summary>
/// The bar over the camp pages: page title, the user's currencies, friend points and the plus
/// buttons that open the cash shop.
/// </summary>
public class CommonTopUI
{
	public delegate bool PlusHandler(ShopCashPage.Tab tab);

	private GameObject _pageGo;
	private PlusHandler _plusHandler;

	public void Init()
	{
		_pageGo = Util.AddUiPage("UiPage/UI_CommonTopUI", true, true, true, true);
		_pageGo.SetActive(false);

		Pj1._gameMgr.RegisterUiBtnOnClickHandler(this, OnClick);
	}

	private UILabel GetLabel(string path)
	{
		return _pageGo.transform.Find("Anchor/" + path).GetComponent<UILabel>();
	}

	/// <summary>
	/// Shows the bar one layer above the page that opened it, with only the title.
	/// </summary>
	public void Active(int pageLayer, string title)
	{
		NGUITools.SetLayer(_pageGo, pageLayer + 1);
		GetLabel("Label_Title").text = title;
		_pageGo.transform.Find("Anchor/CashInfo").gameObject.SetActive(false);
		_pageGo.transform.Find("Anchor/ScochStone").gameObject.SetActive(false);
		_pageGo.SetActive(true);
		UpdateCash();
	}

	public void ActiveCashInfo()
	{
		_pageGo.transform.Find("Anchor/CashInfo").gameObject.SetActive(true);
	}

	public void ActiveScochStonePoint()
	{
		_pageGo.transform.Find("Anchor/ScochStone").gameObject.SetActive(true);
	}

	public void Deactive()
	{
		_pageGo.SetActive(false);
	}

	public void SetPlusHandler(PlusHandler plusHandler)
	{
		_plusHandler = plusHandler;
	}

	public void UpdateCash()
	{
		UserData userData = GameData._userData;
		GetLabel("CashInfo/Gold/Label_Value").text = Util.GetComma(userData._gold);
		GetLabel("CashInfo/Silver/Label_Value").text = Util.GetComma(userData._silver);
		GetLabel("CashInfo/Food/Label_Value").text = string.Format("{0}/{1}", userData._food, userData._foodMax);
		GetLabel("ScochStone/Label_Value").text = Util.GetComma(userData.ScochStone);
		GetLabel("Input_BattleP").text = PvpData._curTicket.ToString();
	}

	/// <summary>
	/// Refreshes the values after the named one changed.
	/// </summary>
	public void UpdateCashFx(string labelName)
	{
		if (_pageGo != null)
			UpdateCash();
	}

	public void UpdateFriendPoint(int friendPoint)
	{
		GetLabel("FriendPoint/Label_Value").text = Util.GetComma(friendPoint);
	}

	/// <summary>
	/// Opens the cash shop on the tab over the current page.
	/// </summary>
	public void GoToShop(ShopCashPage.Tab tab)
	{
		BaseStage stage = Pj1._gameMgr._stageMgr._curStage;
		ShopCashPage shopCashPage = stage._pageTable["ShopCashPage"] as ShopCashPage;
		shopCashPage._tabPage = tab;
		shopCashPage.Activate();
		stage._curPage = shopCashPage;
	}

	public void Update()
	{
		if (_pageGo.activeSelf)
			UpdateCash();
	}

	/// <summary>
	/// A plus handler that answers false takes over, and opens the shop itself later.
	/// </summary>
	private void OnClick(GameObject uiObj)
	{
		if (!_pageGo.activeSelf || uiObj.name != "Bn_Plus_Gold")
			return;

		if (_plusHandler == null || _plusHandler(ShopCashPage.Tab.Gold))
			GoToShop(ShopCashPage.Tab.Gold);
	}
}
