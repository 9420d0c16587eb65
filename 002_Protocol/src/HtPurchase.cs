/*
 * Sets up in-app billing on Android and routes billing callbacks. Init subscribes four static
 * handlers to AndroidInAppPurchaseManager events, registers each product id and calls loadStore.
 * OnBillingConnected then requests product details, and OnRetriveProductsFinised stores products
 * and purchases, feeds prices into HtPID and sets _initState. Each outcome is reported to the game
 * manager with HtPurchaseInitFinished and a status string. Purchase and consume callbacks are
 * forwarded to a handler chosen by the current _curPurchaseProtocol, and they assert when it is
 * none.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class HtPurchase
{
	public enum PurchaseProtocol
	{
		none = 0,		// 일반
		gold_buy,		// 금화사기
		daily_gold_buy,		// 데일리금화
		limited_sale_buy,	// 스페셜할인
	};

	/// <summary>
	/// Moves from None to Init_Ing and then to Init_Success or Init_Failed. Init proceeds only from
	/// None, so a failed setup is not retried by calling Init again.
	/// </summary>
	public enum InitState
	{
		None = 0,
		Init_Ing,
		Init_Success,
		Init_Failed,
	}
	
	public static InitState _initState = InitState.None;
	/// <summary>
	/// Replaced by the manager's inventory lists when product retrieval succeeds.
	/// </summary>
	public static List<GoogleProductTemplate> _products = new List<GoogleProductTemplate>();
	public static List<GooglePurchaseTemplate> _purchases = new List<GooglePurchaseTemplate>();
	public static PurchaseProtocol _curPurchaseProtocol = PurchaseProtocol.none;
	
	public static void Init()
	{
		// Besides skipping repeat setup, this early return keeps the handlers below from being
		// subscribed twice, since they are never unsubscribed.
		if( _initState != InitState.None )
		{
			Pj1._gameMgr.OnGameEvent(Pj1.GameEvent.HtPurchaseInitFinished, "already inited");
			return;
		}

		// Non-Android platforms fail here, before any handler is subscribed.
		if( BuildConfig._platform != BuildConfig.Platform.Android )
		{
			_initState = InitState.Init_Failed;
			Pj1._gameMgr.OnGameEvent(Pj1.GameEvent.HtPurchaseInitFinished, "not android");
			return;
		}

		_initState = InitState.Init_Ing;
		// Note that we started initializing google in-app billing plugin
		
		#region subscribe on plugin events (successful or not)
		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;			// 설명 : inapp insert
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetriveProductsFinised;	// 설명 : inapp insert
		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;				// 설명 : inapp insert
		AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;					// 설명 : inapp insert
		#endregion

		// 설명 : 리스너 등록 - 유니티는 구독 해제를 안하기 때문에, 리스너는 중복 등록되지 않도록 주의함
		
		// 설명 : 상품 등록
		string[] pidList = BuildConfig._platform == BuildConfig.Platform.iPhone ? HtPID.kApplePIDList : HtPID.kGooglePIDList;
		for( int i = 0; i < pidList.Length; i ++ )
		{
			AndroidInAppPurchaseManager.instance.addProduct(pidList[i]);
		}
		
		string tmpKey = String.Empty;
		string sLength = "77727565771117173741109712210010210372411023481856883818988858893763894109104107971036610910010512011110666251202972891121271124151410995116921211012212549256373419105436130192559821537364251961738225499116275943103567421533438202134858229523921058746773051378318521153575042208245243224232194196236163221187184207215227206228228223197206219230219171247217253212241245216231233236150246145208234135194219197198231222199225235232193141236157213254251243220218210245139244246165145163169163179158173225178157155136250145224165188151131163174171128182141174176232139178216174136133174212175185221175152133180193223136156188130141167196145128180209204202133171141323369315361355326368333316368317351327355320361371328343337354357313291375337371323376299337341328325320375331322354264350356361356281379320330320359259375347364343262338270367337333371365378375374266289306259295259289269285275295288383377310276311259356364311290313287311272293263311268331301272256318309318264344315265295265270297289275257289299288257335322305284341284324297332266474464459455453468455453";
		string sDecode = "22222322232333322322222222222222333232333333223222331322323232332212223222222111212222222223222322222222122122212221222222222222333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333333";
		int index = 0;

		// Each digit of sDecode is a width: that many characters of sLength, read from index
		// onward, are parsed as an integer, XORed with the loop position i and appended as one
		// char.
		for( int i = 0; i < sDecode.Length; i ++ )
		{
			string _sLength = sDecode.Substring(i,1);
			int _iLength = Convert.ToInt32(_sLength);
			
			string _sN = sLength.Substring(index,_iLength);
			tmpKey += (char)(Convert.ToInt32(_sN) ^ i);
			
			index += _iLength;
		}

		AndroidInAppPurchaseManager.instance.loadStore(tmpKey);
	}
	
	/// <summary>
	/// Linear search of _products by SKU; returns null when the pid is absent or before retrieval
	/// has filled the list.
	/// </summary>
	public static GoogleProductTemplate GetProductInfoByPID( string pid )
	{
		for (int i = 0; i < _products.Count; i++)
		{
			if (_products[i].SKU == pid)
			{
				return _products[i];
			}
		}
		
		return null;
	}



	
	#region Instance callback methods
	// 설명 : public method - 리스너 등록부 Init Method에서 등록하면 활성화됨.
	public static void OnBillingConnected(BillingResult billingResult)
	{
		// On success, setup continues in OnRetriveProductsFinised and _initState stays Init_Ing
		// until then; on failure, setup ends as failed.
		if( billingResult.isSuccess )
		{
			AndroidInAppPurchaseManager.instance.retrieveProducDetails();
		}
		else
		{
			_initState = InitState.Init_Failed;
			Pj1._gameMgr.OnGameEvent(Pj1.GameEvent.HtPurchaseInitFinished, "OnBillingConnected failed");
		}
	}
	
	public static void OnRetriveProductsFinised(BillingResult billingResult)
	{
		// Any null in the chain fails setup; the message names the first null found, in the same
		// order as this condition.
		if( billingResult == null || AndroidInAppPurchaseManager.instance == null || AndroidInAppPurchaseManager.instance.inventory == null || AndroidInAppPurchaseManager.instance.inventory.products == null || AndroidInAppPurchaseManager.instance.inventory.purchases == null )
		{
			string s = null;
			if (billingResult == null) {
				s = string.Format("OnRetriveProductsFinised failed.\n billingResult is null.");
			}
			else if (AndroidInAppPurchaseManager.instance == null) {
				s = string.Format("OnRetriveProductsFinised failed.\n instance is null.");
			}
			else if (AndroidInAppPurchaseManager.instance.inventory == null) {
				s = string.Format("OnRetriveProductsFinised failed.\n inventory is null.");
			}
			else if (AndroidInAppPurchaseManager.instance.inventory.products == null) {
				s = string.Format("OnRetriveProductsFinised failed.\n products is null.");
			}
			else if (AndroidInAppPurchaseManager.instance.inventory.purchases == null) {
				s = string.Format("OnRetriveProductsFinised failed.\n purchases is null.");
			}
			else {
				s = string.Format("OnRetriveProductsFinised failed.\n ??? is null.");
			}

			_initState = InitState.Init_Failed;
			Pj1._gameMgr.OnGameEvent(Pj1.GameEvent.HtPurchaseInitFinished, s);
			return;
		}
		
		if( billingResult.isSuccess )
		{
			// The lists are taken by reference from the manager's inventory.
			_products = AndroidInAppPurchaseManager.instance.inventory.products;
			_purchases = AndroidInAppPurchaseManager.instance.inventory.purchases;
			// The HtPID cache is filled before Init_Success is reported, so price lookups made
			// after the event use store prices and not the hard-coded fallback.
			HtPID.HandleInappDescriptionResult(_products);

			// Only DEV builds show this message box, and only when purchases already exist.
			if( BuildConfig._config == BuildConfig.Config.DEV && _purchases.Count > 0 )
			{
				Util.MsgBox(string.Format("HtPurchase Init_Success.\n _products: {0}\n _purchases: {1}", _products.Count, _purchases.Count));
			}
			_initState = InitState.Init_Success;
			Pj1._gameMgr.OnGameEvent(Pj1.GameEvent.HtPurchaseInitFinished, "success");
		}
		else
		{
			_initState = InitState.Init_Failed;
			Pj1._gameMgr.OnGameEvent(Pj1.GameEvent.HtPurchaseInitFinished, "OnRetriveProductsFinised failed");
		}
	}
	
	/// <summary>
	/// gold_buy, daily_gold_buy and limited_sale_buy each go to their own purchased handler.
	/// </summary>
	public static void OnProductPurchased(BillingResult billingResult)
	{
		switch(_curPurchaseProtocol)
		{
		case PurchaseProtocol.gold_buy:
		{
			HtPurchase_gold_buy.Handle_gold_buy_purchased(billingResult);
		}
		break;
		case PurchaseProtocol.daily_gold_buy:
		{
			HtPurchase_daily_gold_buy.Handle_daily_gold_buy_purchased(billingResult);
		}
		break;
		case PurchaseProtocol.limited_sale_buy:
		{
			HtPurchase_limited_sale_buy.Handle_limited_sale_buy_purchased(billingResult);
		}
		break;
		default:
		{
			Util.Assert(false, "");
		}
		break;
		}
	}
	
	/// <summary>
	/// Same dispatch as OnProductPurchased, forwarding to the consumed handlers.
	/// </summary>
	public static void OnProductConsumed(BillingResult billingResult)
	{
		switch(_curPurchaseProtocol)
		{
		case PurchaseProtocol.gold_buy:
		{
			HtPurchase_gold_buy.Handle_gold_buy_comsumed(billingResult);
		}
		break;
		case PurchaseProtocol.daily_gold_buy:
		{
			HtPurchase_daily_gold_buy.Handle_daily_gold_buy_comsumed(billingResult);
		}
		break;
		case PurchaseProtocol.limited_sale_buy:
		{
			HtPurchase_limited_sale_buy.Handle_limited_sale_buy_comsumed(billingResult);
		}
		break;
		default:
		{
			Util.Assert(false, "");
		}
		break;
		}
	}
	#endregion
	
	
	
	public static void HandleGameServerBuyResult(string resultStr)
	{
		if(resultStr == "success")
		{
			
		}
		else if(resultStr == "reduplication_receipt")
		{
			
		}
	}
}
