/// <summary>
/// Limited sale packages bought through the three limited_sale_buy steps (HtPurchaseStep).
/// </summary>
public class HtPurchase_limited_sale_buy
{
	/// <summary>
	/// The result handed to the caller in place of the bool HtPurchaseStep gives.
	/// </summary>
	public enum BuyResult
	{
		Success,
		Fail,
	}

	public delegate void BuyResultHandler(BuyResult result);

	private static HtPurchaseStep _step = new HtPurchaseStep(HtPurchase.PurchaseProtocol.limited_sale_buy,
		Pj1.GameEvent.LimitedSaleBuyStep1Output, Pj1.GameEvent.LimitedSaleBuyStep2Output, Pj1.GameEvent.LimitedSaleBuyStep3Output);

	public static void Request_limited_sale_buy(HtPID.Name productName, BuyResultHandler resultHandler)
	{
		// true maps to Success and false to Fail. Fail covers a store that did not initialise, a
		// refused purchase and a refused consume.
		_step.Request(HtPID.GetPID(productName), isSuccess => resultHandler(isSuccess ? BuyResult.Success : BuyResult.Fail));
	}

	public static void Handle_limited_sale_buy_purchased(BillingResult billingResult)
	{
		_step.HandlePurchased(billingResult);
	}

	public static void Handle_limited_sale_buy_comsumed(BillingResult billingResult)
	{
		_step.HandleConsumed(billingResult);
	}

	public static void PurchaseCheck_limited_sale_buy_step2(GooglePurchaseTemplate purchase)
	{
		// At login, a purchase the store holds unconsumed is sent from step 2 on, and its end
		// raises the PurchaseCheckFinished game event.
		_step.PurchaseCheckStep2(purchase);
	}

	public static void PurchaseCheck_limited_sale_buy_step3(string pid)
	{
		_step.PurchaseCheckStep3(pid);
	}
}
