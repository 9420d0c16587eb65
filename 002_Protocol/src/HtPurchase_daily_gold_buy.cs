/// <summary>
/// The daily gold supply package bought through the three daily_gold_buy steps (HtPurchaseStep).
/// </summary>
public class HtPurchase_daily_gold_buy
{
	/// <summary>
	/// The one step object all calls share; its three events are the outputs of steps 1, 2 and 3,
	/// which move it on to the store purchase, the store consume and the finish.
	/// </summary>
	private static HtPurchaseStep _step = new HtPurchaseStep(HtPurchase.PurchaseProtocol.daily_gold_buy,
		Pj1.GameEvent.DailyGoldBuyStep1Output, Pj1.GameEvent.DailyGoldBuyStep2Output, Pj1.GameEvent.DailyGoldBuyStep3Output);

	/// <summary>
	/// A purchase the store accepts is sent as step 2 with its receipt and signature; a refused one
	/// ends with nothing granted.
	/// </summary>
	public static void Handle_daily_gold_buy_purchased(BillingResult billingResult)
	{
		_step.HandlePurchased(billingResult);
	}

	public static void Handle_daily_gold_buy_comsumed(BillingResult billingResult)
	{
		_step.HandleConsumed(billingResult);
	}

	public static void PurchaseCheck_daily_gold_buy_step2(GooglePurchaseTemplate purchase)
	{
		_step.PurchaseCheckStep2(purchase);
	}

	public static void PurchaseCheck_daily_gold_buy_step3(string pid)
	{
		_step.PurchaseCheckStep3(pid);
	}
}
