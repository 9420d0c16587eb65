/// <summary>
/// Gold purchases through the three gold_buy steps (HtPurchaseStep).
/// </summary>
public class HtPurchase_gold_buy
{
	private static HtPurchaseStep _step = new HtPurchaseStep(HtPurchase.PurchaseProtocol.gold_buy,
		Pj1.GameEvent.GoldBuyStep1Output, Pj1.GameEvent.GoldBuyStep2Output, Pj1.GameEvent.GoldBuyStep3Output);

	/// <summary>
	/// HtPID turns the product name into the store product id. The handler gets true only after
	/// step 3's output, and false if store init failed or the store refused.
	/// </summary>
	public static void Request_gold_buy(HtPID.Name productName, HtPurchaseStep.FinishHandler finishHandler)
	{
		_step.Request(HtPID.GetPID(productName), finishHandler);
	}

	public static void Handle_gold_buy_purchased(BillingResult billingResult)
	{
		_step.HandlePurchased(billingResult);
	}

	/// <summary>
	/// A successful consume sends step 3, after which the server grants the gold.
	/// </summary>
	public static void Handle_gold_buy_comsumed(BillingResult billingResult)
	{
		_step.HandleConsumed(billingResult);
	}

	public static void PurchaseCheck_gold_buy_step2(GooglePurchaseTemplate purchase)
	{
		_step.PurchaseCheckStep2(purchase);
	}

	public static void PurchaseCheck_gold_buy_step3(string pid)
	{
		_step.PurchaseCheckStep3(pid);
	}
}
