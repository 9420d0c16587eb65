/// <summary>
/// Wanted (raid) names from db_wanted, keyed by episode_level_type.
/// </summary>
public class WantedData
{
	public string GetWantedName(int ep, int lv, int type)
	{
		return TableData.GetStr("db_wanted", TableData.MakeKey(ep.ToString(), lv.ToString(), type.ToString()), "name");
	}
}
