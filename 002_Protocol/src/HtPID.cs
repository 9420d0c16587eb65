/*
 * Maps in-app products between three forms: the Name enum, store product-id strings, and cached
 * price details. A Name value is an index into kApplePIDList or kGooglePIDList, and
 * BuildConfig._platform picks the array; GetNameFromPID reverses this by a linear scan. Price
 * details enter _pInfoDict from a parameter list or from Google product templates. GetPInfo fills
 * the cache from HtPIDUnity's hard-coded entries when it is still empty. Other helpers map gold
 * counts, package ids and names to purchase protocols, format prices, and read fields from
 * purchase results.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HtPID
{
    public const string kAndroidPackageName = "com.affinity.historia.android.google.global.normal";
    public const string kiOSBundleIdentifier = "com.affinity.historia.ios.apple.global.normal";
    public enum Market
    {
        apple,
		google,
    };
    /// <summary>
    /// Each value from specialpackage30 (0) up to kProductCnt (16, not itself a product) is an
    /// index into both id arrays, so the order here must match the array order; kInvalid (-1) means
    /// "not found".
    /// </summary>
    public enum Name
    {
        kInvalid = -1,
        specialpackage30 = 0,
		gold30,        						// 일반금화 범위의 처음
		gold50,
		gold110,
		gold340,
		gold580,
		gold1200,        					// 일반금화 범위의 마지막
		gold30x2,      						// 일반금화2배 범위의 처음
		gold50x2,
		gold110x2,
		gold340x2,
		gold580x2,
		gold1200x2,      					// 일반금화2배 범위의 마지막
		specialpackage3,
		specialpackage5,
		specialpackage6,     
        
        kProductCnt,
    };
    public enum PurchaseResult
    {
        pid = 0,
		APPLE_RECEIPT,
		GOOGLEPLAY_SIGNATURE,
		GOOGLEPLAY_RECEIPT,
    }

    /// <summary>
    /// The size is given as kProductCnt, a constant, so the initializer must hold exactly that many
    /// strings or the code does not compile; entry i must be the Apple id for (Name)i.
    /// </summary>
    public static readonly string[] kApplePIDList = new string[(int)Name.kProductCnt] //설명 : 소비형 아이템만 PID list
	{
		"com.affinity.historia.ios.apple.global.normal.specialpackage30", 	// specialpackage30 - SP패키지 범위 처음
		"com.affinity.historia.ios.apple.global.normal.gold30", 			// gold30
		"com.affinity.historia.ios.apple.global.normal.gold50",
		"com.affinity.historia.ios.apple.global.normal.gold110",
		"com.affinity.historia.ios.apple.global.normal.gold340",
		"com.affinity.historia.ios.apple.global.normal.gold580",
		"com.affinity.historia.ios.apple.global.normal.gold1200", 			// gold1200
		"com.affinity.historia.ios.apple.global.normal.gold30x2", 			// gold30x2
		"com.affinity.historia.ios.apple.global.normal.gold50x2",
		"com.affinity.historia.ios.apple.global.normal.gold110x2",
		"com.affinity.historia.ios.apple.global.normal.gold340x2",
		"com.affinity.historia.ios.apple.global.normal.gold580x2",
		"com.affinity.historia.ios.apple.global.normal.gold1200x2", 		// gold1200x2
		"com.affinity.historia.ios.apple.global.normal.specialpackage3",	// specialpackage3
		"com.affinity.historia.ios.apple.global.normal.specialpackage5",
		"com.affinity.historia.ios.apple.global.normal.specialpackage6",
	};

    /// <summary>
    /// Same rule as the Apple list: entry i is the Google id for (Name)i, and the count must equal
    /// kProductCnt.
    /// </summary>
    public static readonly string[] kGooglePIDList = new string[(int)Name.kProductCnt] //설명 : 소비형 아이템만 PID list
	{
		"com.affinity.historia.android.google.global.normal.specialpackage30", 	// specialpackage30 - SP패키지 범위 처음
		"com.affinity.historia.android.google.global.normal.gold30", 			// gold30
		"com.affinity.historia.android.google.global.normal.gold50",
		"com.affinity.historia.android.google.global.normal.gold110",
		"com.affinity.historia.android.google.global.normal.gold340",
		"com.affinity.historia.android.google.global.normal.gold580",
		"com.affinity.historia.android.google.global.normal.gold1200", 			// gold1200
		"com.affinity.historia.android.google.global.normal.gold30x2", 			// gold30x2
		"com.affinity.historia.android.google.global.normal.gold50x2",
		"com.affinity.historia.android.google.global.normal.gold110x2",
		"com.affinity.historia.android.google.global.normal.gold340x2",
		"com.affinity.historia.android.google.global.normal.gold580x2",
		"com.affinity.historia.android.google.global.normal.gold1200x2", 		// gold1200x2
		"com.affinity.historia.android.google.global.normal.specialpackage3",	// specialpackage3
		"com.affinity.historia.android.google.global.normal.specialpackage5",
		"com.affinity.historia.android.google.global.normal.specialpackage6",
	};


    /// <summary>
    /// Keyed by store product id; filled only by the HandleInappDescriptionResult overloads and
    /// read by GetPInfo. Dictionary.Add throws on a duplicate pid, and those methods catch and log
    /// it, stopping at that entry.
    /// </summary>
    private static Dictionary<string, PInfo> _pInfoDict = new Dictionary<string, PInfo>();
    /// <summary>
    /// amountMicros is the price times 1,000,000; amount is derived from it, e.g. 4990000 gives
    /// 4.99.
    /// </summary>
    public class PInfo
    {
    	public string pid;
    	public long amountMicros;
    	public double amount;
    	public string currencyCode;
    }


	/// <summary>
	/// Compares pid with GetPID for each Name in order, so the result depends on the current
	/// platform's list; an unknown pid asserts and returns kInvalid.
	/// </summary>
	public static Name GetNameFromPID(string pid)
	{
		Name pName = Name.kInvalid;
		for(int n = 0; n < (int)Name.kProductCnt; n++)
		{
			Name curPName = (Name)n;
			if(GetPID(curPName) == pid)
			{
				pName = curPName;
				break;
			}
		}
		Util.Assert(pName != Name.kInvalid, "");
		return pName;
	}
	/// <summary>
	/// Gold and doubled-gold products give gold_buy, specialpackage30 gives daily_gold_buy, and
	/// specialpackage3, 5 and 6 give limited_sale_buy. These are the values that HtPurchase
	/// switches on in its purchase and consume callbacks.
	/// </summary>
	public static HtPurchase.PurchaseProtocol GetPurchaseProtocol(string pid)
	{
		Name pName = GetNameFromPID(pid);

		switch(pName)
		{
        case Name.gold30:
		case Name.gold50:
		case Name.gold110:
		case Name.gold340:
		case Name.gold580:
		case Name.gold1200:
		case Name.gold30x2:
		case Name.gold50x2:
		case Name.gold110x2:
		case Name.gold340x2:
		case Name.gold580x2:
		case Name.gold1200x2:
			{
				return HtPurchase.PurchaseProtocol.gold_buy;
			}
        case Name.specialpackage30:
			{
				return HtPurchase.PurchaseProtocol.daily_gold_buy;
			}
		
        case Name.specialpackage3:
        case Name.specialpackage5:
        case Name.specialpackage6:
			{
				return HtPurchase.PurchaseProtocol.limited_sale_buy;
			}
		// Reached for kInvalid, i.e. a pid not found by GetNameFromPID.
		default:
			{
				Util.Assert(false, "");
				return HtPurchase.PurchaseProtocol.none;
			}
		}
	}
    /// <summary>
    /// On iPhone every price gets a dollar sign and two decimals, whatever currencyCode is.
    /// Elsewhere KRW, JPY and CNY use N0 (no decimals) and EUR and every other code use N2.
    /// Grouping follows the current culture, e.g. 1200 with "KRW" gives "￦1,200" where the
    /// separator is a comma.
    /// </summary>
    public static string SetCurrency( float price, string currencyCode )
    {
		string strCurrencyFormat = "";
		if (BuildConfig._platform == BuildConfig.Platform.iPhone)
		{
			strCurrencyFormat = string.Format( "＄{0:N2}", price);
		}
		else
		{
			switch( currencyCode )
			{
				case "KRW" :
				{
					strCurrencyFormat = string.Format( "￦{0:N0}", price);
				}
				break;
				case "JPY" :
				{
					strCurrencyFormat = string.Format( "￥{0:N0}", price);
				}
				break;
				case "CNY" :
				{
					strCurrencyFormat = string.Format( "￥{0:N0}", price);
				}
				break;
				case "EUR" :
				{
					strCurrencyFormat = string.Format( "€{0:N2}", price);
				}
				break;
				default :
				{
					strCurrencyFormat = string.Format( "＄{0:N2}", price);
				}
				break;
			}
		}
		return strCurrencyFormat;
	}

    /// <summary>
    /// Picks the x2 product when isFirstBuy is true, e.g. (110, true) gives gold110x2 and (110,
    /// false) gives gold110; any count other than the six pack sizes asserts and returns kInvalid.
    /// </summary>
    public static Name GetGoldProductName(int goldCnt, bool isFirstBuy)
    {
        Name pName = Name.kInvalid;
        switch(goldCnt)
        {
        case 30: 
            {
                pName = (isFirstBuy ? Name.gold30x2 : Name.gold30);
            }
            break;
        case 50:
            {
                pName = (isFirstBuy ? Name.gold50x2 : Name.gold50);
            }
            break;
        case 110:
            {
                pName = (isFirstBuy ? Name.gold110x2 : Name.gold110);
            }
            break;
        case 340:
            {
                pName = (isFirstBuy ? Name.gold340x2 : Name.gold340);
            }
            break;
        case 580:
            {
                pName = (isFirstBuy ? Name.gold580x2 : Name.gold580);
            }
            break;
        case 1200:
            {
                pName = (isFirstBuy ? Name.gold1200x2 : Name.gold1200);
            }
            break;
        default: Util.Assert(false, string.Format("Not found pName : goldCnt ( {0} ) ", goldCnt));
            break;
        }

        return pName;
    }

    /// <summary>
    /// Package ids 1, 2 and 3 map in order to specialpackage3, specialpackage5 and specialpackage6.
    /// </summary>
    public static Name GetPackageIdProductName(int packageId)
    {
        switch(packageId)
        {
        case 1: return Name.specialpackage3;
        case 2: return Name.specialpackage5;
        case 3: return Name.specialpackage6;
        default:
            Util.Assert(false, "");
            return Name.kInvalid;
        }
    }

    public static string GetPID(Name productName)
    {
        // The range check turns kInvalid or any out-of-range value into an empty string instead of
        // an IndexOutOfRangeException.
        if((int)productName >= (int)Name.specialpackage30 && (int)productName < (int)Name.kProductCnt)
		{
			if( BuildConfig._platform == BuildConfig.Platform.iPhone )
			{
				return kApplePIDList[(int)productName];	
			}
			else
			{
				return kGooglePIDList[(int)productName];	
			}
		}
        return string.Empty;
    }

    /// <summary>
    /// Reads the id from the "db_product" table row named by product_stringId instead of the
    /// arrays; the column is chosen by platform.
    /// </summary>
    public static string GetPID(string product_stringId)
    {
        string pid = default(string);
        if( BuildConfig._platform == BuildConfig.Platform.iPhone )
        {
            pid = TableData.GetStr("db_product", product_stringId, "pid_apple");
        }
        else
        {
            pid = TableData.GetStr("db_product", product_stringId, "pid_google");
        }
        return pid;
    }

    /// <summary>
    /// Expects resultArg["list"] to be a list of dictionaries; any exception, including a missing
    /// key, is logged and not rethrown.
    /// </summary>
    public static void HandleInappDescriptionResult(C2SModule.Parameter resultArg)
    {
        try
		{
			HandleInappDescriptionResult(resultArg["list"] as List<object>);
		}
		catch (Exception e) {
			HtLog.Log(e.ToString());
		}
    }
    /// <summary>
    /// Each entry needs "pid", "amountMicros" and "currencyCode". Entries added before an exception
    /// stay in the cache.
    /// </summary>
    private static void HandleInappDescriptionResult(List<object> list)
    {
		try
		{
			foreach(Dictionary<string, object> pInfoSrc in list)
			{
				PInfo pInfoDst = new PInfo();
				pInfoDst.pid = pInfoSrc["pid"] as string;
				
				HtLog.Log(string.Format("pInfoSrc[amountMicros].GetType:{0}", pInfoSrc["amountMicros"].GetType()));
				// Unboxing needs the exact type long, so other values are read as strings and
				// parsed; HtPIDUnity supplies strings.
				if(pInfoSrc["amountMicros"].GetType() == typeof(long))
				{
					pInfoDst.amountMicros = (long)pInfoSrc["amountMicros"];
				}
				else
				{
					pInfoDst.amountMicros = Convert.ToInt64( pInfoSrc["amountMicros"] as string);
				}
				
				// iOS_native 에서, 
				// iap를 판매하는 api에서 받아온 price는 amountMicros에 담겨 옵니다.
				// unity기본 price는 사용하지 않음.
				// amountMicros / 1000000 = price
				pInfoDst.amount = pInfoDst.amountMicros / 1000000.0;
				
				pInfoDst.currencyCode = pInfoSrc["currencyCode"] as string;
				
		        _pInfoDict.Add(pInfoDst.pid, pInfoDst);
			}
		}
		catch (Exception e) {
			HtLog.Log(e.ToString());
		}
    }

	/// <summary>
	/// If the cache already holds entries and products is non-empty, the cache is cleared so the
	/// store data replaces it; with an empty products list the existing cache is kept.
	/// </summary>
	public static void HandleInappDescriptionResult( List<GoogleProductTemplate> products )
	{
		try
		{
			Util.Assert(_pInfoDict.Count == 0, "");
			if ( _pInfoDict.Count > 0 && products.Count > 0)
			{
				_pInfoDict.Clear();
			}
			
			for (int i = 0; i < products.Count; i++)
			{
				GoogleProductTemplate pInfoSrc = products[i];
				
				PInfo pInfoDst = new PInfo();
				pInfoDst.pid = pInfoSrc.SKU;
				// priceAmountMicros is converted with Convert.ToInt64, e.g. "2990000" gives
				// 2990000 and amount 2.99.
				pInfoDst.amountMicros = Convert.ToInt64(pInfoSrc.priceAmountMicros);
				// 설명 : 유니티 기본 price는 사용하지 않음
				// 구글플레이의 price는 amountMicros에 담겨 옵니다.
				// amountMicros / 1000000 = price
				pInfoDst.amount = pInfoDst.amountMicros / 1000000.0;
				pInfoDst.currencyCode = pInfoSrc.priceCurrencyCode;
				
		        _pInfoDict.Add(pInfoDst.pid, pInfoDst);
			}
		}
		catch (Exception e) {
			HtLog.Log(e.ToString());
		}
	}
	
    /// <summary>
    /// kInvalid maps to an empty pid, which the string overload then fails to find.
    /// </summary>
    public static PInfo GetPInfo(Name pName)
    {
        string pid = GetPID(pName);
        return GetPInfo(pid);
    }
    /// <summary>
    /// The indexer throws KeyNotFoundException for a pid that is not in the cache.
    /// </summary>
    public static PInfo GetPInfo(string pid)
    {
        if(_pInfoDict.Count == 0)
        {
            // Lazy fallback: the first lookup with an empty cache loads the hard-coded list.
            HandleInappDescriptionResult(HtPIDUnity.GetHardCodedPInfoDictForUnity());
			
            Util.Assert(_pInfoDict.Count > 0, "");
        }
		
		return _pInfoDict[pid];
    }




    /// <summary>
    /// With a null resultArg it returns an empty string, asserting only when the platform is not
    /// Android. pid is read from the top level, and the two Google fields from the nested "receipt"
    /// dictionary.
    /// </summary>
    public static string GetPurchaseResult(PurchaseResult resultType, C2SModule.Parameter resultArg)
    {
        string retStr = string.Empty;

        if( resultArg == null )
		{
			if( BuildConfig._platform != BuildConfig.Platform.Android )
			{
				Util.Assert(false, "");
			}
			return retStr;
		}

        switch(resultType)
        {
        case PurchaseResult.pid: retStr = resultArg["pid"] as string; break;
		case PurchaseResult.GOOGLEPLAY_SIGNATURE: retStr = (resultArg["receipt"] as Dictionary<string, object>)["GOOGLEPLAY_SIGNATURE"] as string; break;
		case PurchaseResult.GOOGLEPLAY_RECEIPT: retStr = (resultArg["receipt"] as Dictionary<string, object>)["GOOGLEPLAY_RECEIPT"] as string; break;
        }
        return retStr;
    }



    /// <summary>
    /// Returns google unconditionally; BuildConfig is not consulted.
    /// </summary>
    public static Market GetMarket()
    {
        return Market.google;
    }
}
