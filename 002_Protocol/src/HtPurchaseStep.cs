using System.Xml;

/// <summary>
/// The three server steps around one store purchase, shared by the HtPurchase_* classes: step 1
/// opens the purchase and the store is asked to buy, step 2 hands the paid purchase over and the
/// store consumes it, step 3 closes it and the server grants the product. A purchase or consume
/// the store refuses ends the purchase with nothing granted.
/// </summary>
public class HtPurchaseStep
{
	public delegate void FinishHandler(bool isSuccess);

	private HtPurchase.PurchaseProtocol _protocol;
	private string _name;
	private Pj1.GameEvent[] _stepEvents;

	private string _pid;
	private bool _isPurchaseCheck;
	private FinishHandler _finishHandler;

	public HtPurchaseStep(HtPurchase.PurchaseProtocol protocol, Pj1.GameEvent step1Output, Pj1.GameEvent step2Output, Pj1.GameEvent step3Output)
	{
		_protocol = protocol;
		_name = protocol.ToString();
		_stepEvents = new Pj1.GameEvent[] { step1Output, step2Output, step3Output };
	}

	public void Request(string pid, FinishHandler finishHandler)
	{
		_finishHandler = finishHandler;
		if (HtPurchase._initState != HtPurchase.InitState.Init_Success)
		{
			Finish(false);
			return;
		}
		Begin(pid, false);
		SendStep(1, null);
	}

	/// <summary>
	/// At login: a purchase the store holds unconsumed is handed over from step 2 on.
	/// </summary>
	public void PurchaseCheckStep2(GooglePurchaseTemplate purchase)
	{
		Begin(purchase.SKU, true);
		SendStep(2, purchase);
	}

	/// <summary>
	/// At login: a purchase the server holds open is closed with step 3.
	/// </summary>
	public void PurchaseCheckStep3(string pid)
	{
		Begin(pid, true);
		SendStep(3, null);
	}

	public void HandlePurchased(BillingResult billingResult)
	{
		if (billingResult.isSuccess)
			SendStep(2, billingResult.purchase);
		else
			Finish(false);
	}

	public void HandleConsumed(BillingResult billingResult)
	{
		if (billingResult.isSuccess)
			SendStep(3, null);
		else
			Finish(false);
	}

	private void Begin(string pid, bool isPurchaseCheck)
	{
		_pid = pid;
		_isPurchaseCheck = isPurchaseCheck;
		HtPurchase._curPurchaseProtocol = _protocol;
		Pj1._gameMgr.UnregisterGameEventHandler(this);
		Pj1._gameMgr.RegisterGameEventHandler(this, OnGameEvent);
	}

	private void SendStep(int step, GooglePurchaseTemplate purchase)
	{
		string phpName = string.Format("{0}_step{1}", _name, step);
		XmlDocument inputDoc = purchase != null
			? Protocol.Common.MakeInput(phpName, "product_id", _pid, "receipt", purchase.originalJson, "signature", purchase.signature)
			: Protocol.Common.MakeInput(phpName, "product_id", _pid);
		Pj1.RequestWww(phpName, inputDoc, true);
	}

	private bool OnGameEvent(Pj1.GameEvent gameEvent, object eventData)
	{
		if (gameEvent == _stepEvents[0])
			AndroidInAppPurchaseManager.instance.purchase(_pid);
		else if (gameEvent == _stepEvents[1])
			AndroidInAppPurchaseManager.instance.consume(_pid);
		else if (gameEvent == _stepEvents[2])
			Finish(true);
		else
			return false;
		return true;
	}

	private void Finish(bool isSuccess)
	{
		Pj1._gameMgr.UnregisterGameEventHandler(this);
		HtPurchase._curPurchaseProtocol = HtPurchase.PurchaseProtocol.none;

		if (_isPurchaseCheck)
		{
			_isPurchaseCheck = false;
			Pj1._gameMgr.OnGameEvent(Pj1.GameEvent.PurchaseCheckFinished, null);
		}

		FinishHandler finishHandler = _finishHandler;
		_finishHandler = null;
		if (finishHandler != null)
			finishHandler(isSuccess);
	}
}
