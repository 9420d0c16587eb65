/// <summary>
/// Tactical cards as db_tactical_card (key: card code) describes them.
/// </summary>
public class CardUtil
{
	public static string GetCardName(uint cardCode)
	{
		return TableData.GetStr("db_tactical_card", cardCode.ToString(), "name");
	}

	public static string GetCardDesc(uint cardCode)
	{
		return TableData.GetStr("db_tactical_card", cardCode.ToString(), "desc");
	}

	public static string GetCardSpriteName(uint cardCode)
	{
		return TableData.GetStr("db_tactical_card", cardCode.ToString(), "sprite");
	}
}
