/// <summary>
/// The filters the hero navigator offers: an id (HeroNaviFilterPopup.FilterList as a number)
/// and the name shown for it.
/// </summary>
public class HeroNaviFilterList
{
	public delegate void FilterChangeHandler(string newFilterId);

	public class FilterData
	{
		public string _id;
		public string _name;
	}
}
