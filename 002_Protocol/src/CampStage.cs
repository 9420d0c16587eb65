/// <summary>
/// The camp: CampMainPage and the pages that open from it.
/// </summary>
public class CampStage : BaseStage
{
	public override Type GetStageType()
	{
		return Type.Camp;
	}

	public override void Activate()
	{
		base.Activate();

		// Each page is stored under the name its GetPageName returns. CampMainPage's SetNextPage
		// calls, such as "DungeonPage" and "ExpeditionPage", name pages from this list.
		AddPage(new CampMainPage());
		AddPage(new HeroPage());
		AddPage(new FriendsPage());
		AddPage(new PvPLobbyPage());
		AddPage(new PvpPage());
		AddPage(new StockPage2());
		AddPage(new ThessiaPage());
		AddPage(new BookPage());
		AddPage(new ShopCashPage());
		AddPage(new ShopBlacksmithPage());
		AddPage(new MessagePage());
		AddPage(new DungeonPage());
		AddPage(new ExpeditionPage());
	}

	/// <summary>
	/// The key comes from the page itself, so every page added here must report a distinct name.
	/// </summary>
	private void AddPage(BasePage page)
	{
		_pageTable.Add(page.GetPageName(), page);
	}
}
