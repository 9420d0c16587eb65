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

	private GameObject _cashInfoGo;
	private GameObject _scochStoneGo;
	private UILabel _titleLabel;
	private UILabel _goldLabel;
	private UILabel _silverLabel;
	private UILabel _foodLabel;
	private UILabel _scochStoneLabel;
	private UILabel _battlePointLabel;
	private UILabel _friendPointLabel;

	public void Init()
	{
		_pageGo = Util.AddUiPage("UiPage/UI_CommonTopUI", true, true, true, true);
		_pageGo.SetActive(false);

		Transform anchor = _pageGo.transform.Find("Anchor");
		_cashInfoGo = anchor.Find("CashInfo").gameObject;
		_scochStoneGo = anchor.Find("ScochStone").gameObject;
		_titleLabel = anchor.Find("Label_Title").GetComponent<UILabel>();
		_goldLabel = anchor.Find("CashInfo/Gold/Label_Value").GetComponent<UILabel>();
		_silverLabel = anchor.Find("CashInfo/Silver/Label_Value").GetComponent<UILabel>();
		_foodLabel = anchor.Find("CashInfo/Food/Label_Value").GetComponent<UILabel>();
		_scochStoneLabel = anchor.Find("ScochStone/Label_Value").GetComponent<UILabel>();
		_battlePointLabel = anchor.Find("Input_BattleP").GetComponent<UILabel>();
		_friendPointLabel = anchor.Find("FriendPoint/Label_Value").GetComponent<UILabel>();

		Pj1._gameMgr.RegisterUiBtnOnClickHandler(this, OnClick);
	}

	/// <summary>
	/// Shows the bar one layer above the page that opened it, with only the title.
	/// </summary>
	public void Active(int pageLayer, string title)
	{
		NGUITools.SetLayer(_pageGo, pageLayer + 1);
		_titleLabel.text = title;
		_cashInfoGo.SetActive(false);
		_scochStoneGo.SetActive(false);
		_pageGo.SetActive(true);
		UpdateCash();
	}

	public void ActiveCashInfo()
	{
		_cashInfoGo.SetActive(true);
	}

	public void ActiveScochStonePoint()
	{
		_scochStoneGo.SetActive(true);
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
		_goldLabel.text = Util.GetComma(userData._gold);
		_silverLabel.text = Util.GetComma(userData._silver);
		_foodLabel.text = string.Format("{0}/{1}", userData._food, userData._foodMax);
		_scochStoneLabel.text = Util.GetComma(userData.ScochStone);
		_battlePointLabel.text = PvpData._curTicket.ToString();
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
		_friendPointLabel.text = Util.GetComma(friendPoint);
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
