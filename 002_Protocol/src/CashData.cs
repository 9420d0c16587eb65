/// <summary>
/// Purchase timing the server reports: the last food purchase and the wait between purchases.
/// </summary>
public class CashData
{
	public long FoodBuyLastTime { get; set; }
	public int FoodBuyInterval { get; set; }
}
