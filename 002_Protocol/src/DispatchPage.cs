/// <summary>
/// The dispatch page's rules for hero lists.
/// </summary>
public class DispatchPage
{
	/// <summary>
	/// Marks the heroes away on a dispatch in the navigator's list; with lockDispatched they
	/// cannot be picked either.
	/// </summary>
	public static void MarkDispatchHero(HeroNaviPage heroNaviPage, bool lockDispatched)
	{
		HeroNaviScrollList scrollList = heroNaviPage._heroNaviScrollList;
		for (int i = 0; i < scrollList._heroCodeList.Count; ++i)
		{
			HeroData.Hero hero = GameData._heroData.GetHeroDataFromCode(scrollList._heroCodeList[i]);
			bool dispatched = hero != null && hero._dispatchSlotId != 0;
			HtHorScrollListItem item = scrollList._htHorScrollList._uiHeroList[i];
			item.SetDispatchMark(dispatched);
			if (dispatched && lockDispatched)
			{
				item.CanSelect = false;
				item.SetDeploy(false);
			}
		}
	}
}
