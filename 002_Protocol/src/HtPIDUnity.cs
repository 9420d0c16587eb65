/*
 * Builds a fixed list of sixteen product-detail dictionaries, one for each HtPID.Name in enum
 * order, in the shape that HtPID's list overload of HandleInappDescriptionResult parses.
 * HtPID.GetPInfo loads this list when its cache is empty, so price details exist before any store
 * data arrives. Every entry uses a Google-style id, the currency code "USD" and an amountMicros
 * stored as a string.
 */
using System.Collections.Generic;
using UnityEngine;

public class HtPIDUnity
{
    /// <summary>
    /// A new list and new dictionaries are built on each call, so changes a caller makes do not
    /// carry over. HtPID reads only pid, amountMicros and currencyCode; localizedDescription,
    /// localizedTitle and formattedString are not read by the shown code. No two pid values may
    /// repeat, because HtPID adds them to a dictionary with Add.
    /// </summary>
    public static List<object> GetHardCodedPInfoDictForUnity()
    {
        // Each pInfoN variable holds exactly one entry and is added to the list once.
        List<object> list = new List<object>();
        Dictionary<string, object> pInfo1;
        Dictionary<string, object> pInfo2;
        Dictionary<string, object> pInfo3;
        Dictionary<string, object> pInfo4;
        Dictionary<string, object> pInfo5;
        Dictionary<string, object> pInfo6;
        Dictionary<string, object> pInfo7;
        Dictionary<string, object> pInfo8;
        Dictionary<string, object> pInfo9;
        Dictionary<string, object> pInfo10;
        Dictionary<string, object> pInfo11;
        Dictionary<string, object> pInfo12;
        Dictionary<string, object> pInfo13;
        Dictionary<string, object> pInfo14;
        Dictionary<string, object> pInfo15;
        Dictionary<string, object> pInfo16;

        // 설명 : 스페셜패키지 30
        pInfo1 = new Dictionary<string, object>();
        // The pid must equal the matching entry of HtPID.kGooglePIDList, or lookups by Name will
        // not find it in the cache.
        pInfo1.Add("pid", "com.affinity.historia.android.google.global.normal.specialpackage30");
        pInfo1.Add("localizedDescription", "com.affinity.historia.android.google.global.normal.specialpackage30");
        // Kept as a string; HtPID parses it with Convert.ToInt64 and divides by 1,000,000.0 to
        // fill amount.
        pInfo1.Add("amountMicros", "5000000000");			// 설명 : 000000 포함
        // Only "USD" appears in this list, so HtPID.SetCurrency formats these entries with its
        // dollar default off iPhone.
        pInfo1.Add("currencyCode", "USD");
        pInfo1.Add("localizedTitle", "스페셜패키지 30 (Historia)");
        pInfo1.Add("formattedString", "$4.99");
        list.Add(pInfo1);
		
        // 설명 : 금화(30)
        pInfo2 = new Dictionary<string, object>();
        // The gold entries follow in enum order, gold30 through gold1200, at Name indices 1 to 6.
        pInfo2.Add("pid", "com.affinity.historia.android.google.global.normal.gold30");
        pInfo2.Add("localizedDescription", "com.affinity.historia.android.google.global.normal.gold30");
        pInfo2.Add("amountMicros", "3000000000");			// 설명 : 000000 포함
        pInfo2.Add("currencyCode", "USD");
        pInfo2.Add("localizedTitle", "30 금화  (Historia)");
        pInfo2.Add("formattedString", "$2.99");
        list.Add(pInfo2);
		
        // 설명 : 50금화
        pInfo3 = new Dictionary<string, object>();
        pInfo3.Add("pid", "com.affinity.historia.android.google.global.normal.gold50");
        pInfo3.Add("localizedDescription", "com.affinity.historia.android.google.global.normal.gold50");
        pInfo3.Add("amountMicros", "5000000000");			// 설명 : 000000 포함
        pInfo3.Add("currencyCode", "USD");
        pInfo3.Add("localizedTitle", "50 금화 (Historia)");
        pInfo3.Add("formattedString", "$4.99");
        list.Add(pInfo3);
		
        // 설명 : 110금화
        pInfo4 = new Dictionary<string, object>();
        pInfo4.Add("pid", "com.affinity.historia.android.google.global.normal.gold110");
        pInfo4.Add("localizedDescription", "com.affinity.historia.android.google.global.normal.gold110");
        pInfo4.Add("amountMicros", "10000000000");			// 설명 : 000000 포함
        pInfo4.Add("currencyCode", "USD");
        pInfo4.Add("localizedTitle", "110금화 (Historia)");
        pInfo4.Add("formattedString", "$9.99");
        list.Add(pInfo4);
		
        // 설명 : 340금화
        pInfo5 = new Dictionary<string, object>();
        pInfo5.Add("pid", "com.affinity.historia.android.google.global.normal.gold340");
        pInfo5.Add("localizedDescription", "com.affinity.historia.android.google.global.normal.gold340");
        pInfo5.Add("amountMicros", "30000000000");			// 설명 : 000000 포함
        pInfo5.Add("currencyCode", "USD");
        pInfo5.Add("localizedTitle", "340금화 (Historia)");
        pInfo5.Add("formattedString", "$29.99");
        list.Add(pInfo5);
		
        // 설명 : 580금화
        pInfo6 = new Dictionary<string, object>();
        pInfo6.Add("pid", "com.affinity.historia.android.google.global.normal.gold580");
        pInfo6.Add("localizedDescription", "com.affinity.historia.android.google.global.normal.gold580");
        pInfo6.Add("amountMicros", "50000000000");			// 설명 : 000000 포함
        pInfo6.Add("currencyCode", "USD");
        pInfo6.Add("localizedTitle", "580금화 (Historia)");
        pInfo6.Add("formattedString", "$49.99");
        list.Add(pInfo6);
		
        // 설명 : 1200금화
        pInfo7 = new Dictionary<string, object>();
        pInfo7.Add("pid", "com.affinity.historia.android.google.global.normal.gold1200");
        pInfo7.Add("localizedDescription", "com.affinity.historia.android.google.global.normal.gold1200");
        pInfo7.Add("amountMicros", "100000000000");			// 설명 : 000000 포함
        pInfo7.Add("currencyCode", "USD");
        pInfo7.Add("localizedTitle", "1200금화 (Historia)");
        pInfo7.Add("formattedString", "$99.99");
        list.Add(pInfo7);
		
        // 설명 : 금화2배(30)
        pInfo8 = new Dictionary<string, object>();
        // The doubled entries, gold30x2 through gold1200x2 at indices 7 to 12, repeat the
        // amountMicros and formattedString of the matching single packs.
        pInfo8.Add("pid", "com.affinity.historia.android.google.global.normal.gold30x2");
        pInfo8.Add("localizedDescription", "com.affinity.historia.android.google.global.normal.gold30x2");
        pInfo8.Add("amountMicros", "3000000000");			// 설명 : 000000 포함
        pInfo8.Add("currencyCode", "USD");
        pInfo8.Add("localizedTitle", "30 금화x2 (Historia)");
        pInfo8.Add("formattedString", "$2.99");
        list.Add(pInfo8);
		
        // 설명 : 50금화2배
        pInfo9 = new Dictionary<string, object>();
        pInfo9.Add("pid", "com.affinity.historia.android.google.global.normal.gold50x2");
        pInfo9.Add("localizedDescription", "com.affinity.historia.android.google.global.normal.gold50x2");
        pInfo9.Add("amountMicros", "5000000000");			// 설명 : 000000 포함
        pInfo9.Add("currencyCode", "USD");
        pInfo9.Add("localizedTitle", "50 금화x2 (Historia)");
        pInfo9.Add("formattedString", "$4.99");
        list.Add(pInfo9);
		
        // 설명 : 110금화2배
       	pInfo10 = new Dictionary<string, object>();
        pInfo10.Add("pid", "com.affinity.historia.android.google.global.normal.gold110x2");
        pInfo10.Add("localizedDescription", "com.affinity.historia.android.google.global.normal.gold110x2");
        pInfo10.Add("amountMicros", "10000000000");			// 설명 : 000000 포함
        pInfo10.Add("currencyCode", "USD");
        pInfo10.Add("localizedTitle", "110 금화x2 (Historia)");
        pInfo10.Add("formattedString", "$9.99");
        list.Add(pInfo10);
		

        // 설명 : 340금화2배
       	pInfo11 = new Dictionary<string, object>();
        pInfo11.Add("pid", "com.affinity.historia.android.google.global.normal.gold340x2");
        pInfo11.Add("localizedDescription", "com.affinity.historia.android.google.global.normal.gold340x2");
        pInfo11.Add("amountMicros", "30000000000");			// 설명 : 000000 포함
        pInfo11.Add("currencyCode", "USD");
        pInfo11.Add("localizedTitle", "340 금화x2 (Historia)");
        pInfo11.Add("formattedString", "$29.99");
		list.Add(pInfo11);
		

        // 설명 : 580금화2배
       	pInfo12 = new Dictionary<string, object>();
        pInfo12.Add("pid", "com.affinity.historia.android.google.global.normal.gold580x2");
        pInfo12.Add("localizedDescription", "com.affinity.historia.android.google.global.normal.gold580x2");
        pInfo12.Add("amountMicros", "50000000000");			// 설명 : 000000 포함
        pInfo12.Add("currencyCode", "USD");
        pInfo12.Add("localizedTitle", "580 금화x2 (Historia)");
        pInfo12.Add("formattedString", "$49.99");
		list.Add(pInfo12);
		

        // 설명 : 1200금화2배
       	pInfo13 = new Dictionary<string, object>();
        pInfo13.Add("pid", "com.affinity.historia.android.google.global.normal.gold1200x2");
        pInfo13.Add("localizedDescription", "com.affinity.historia.android.google.global.normal.gold1200x2");
        pInfo13.Add("amountMicros", "100000000000");			// 설명 : 000000 포함
        pInfo13.Add("currencyCode", "USD");
        pInfo13.Add("localizedTitle", "1,200 금화x2 (Historia)");
        pInfo13.Add("formattedString", "$99.99");
		list.Add(pInfo13);
		
		
        // 설명 : 스페셜패키지 3
        pInfo14 = new Dictionary<string, object>();
        // The three limited packages close the list at indices 13 to 15, matching specialpackage3,
        // specialpackage5 and specialpackage6.
        pInfo14.Add("pid", "com.affinity.historia.android.google.global.normal.specialpackage3");
        pInfo14.Add("localizedDescription", "com.affinity.historia.android.google.global.normal.specialpackage3");
        pInfo14.Add("amountMicros", "10000000000");			// 설명 : 000000 포함
        pInfo14.Add("currencyCode", "USD");
        pInfo14.Add("localizedTitle", "스페셜패키지 3 (Historia)");
        pInfo14.Add("formattedString", "$9.99");
		list.Add(pInfo14);
		
		
        // 설명 : 스페셜패키지 5
        pInfo15 = new Dictionary<string, object>();
        pInfo15.Add("pid", "com.affinity.historia.android.google.global.normal.specialpackage5");
        pInfo15.Add("localizedDescription", "com.affinity.historia.android.google.global.normal.specialpackage5");
        pInfo15.Add("amountMicros", "50000000000");			// 설명 : 000000 포함
        pInfo15.Add("currencyCode", "USD");
        pInfo15.Add("localizedTitle", "스페셜패키지 5 (Historia)");
        pInfo15.Add("formattedString", "$49.99");
		list.Add(pInfo15);
		
        // 설명 : 스페셜패키지 6
        pInfo16 = new Dictionary<string, object>();
        pInfo16.Add("pid", "com.affinity.historia.android.google.global.normal.specialpackage6");
        pInfo16.Add("localizedDescription", "com.affinity.historia.android.google.global.normal.specialpackage6");
        pInfo16.Add("amountMicros", "100000000000");			// 설명 : 000000 포함
        pInfo16.Add("currencyCode", "USD");
        pInfo16.Add("localizedTitle", "스페셜패키지 6 (Historia)");
        pInfo16.Add("formattedString", "$99.99");
		list.Add(pInfo16);
		

        // The list holds sixteen entries, the same as HtPID.Name.kProductCnt.
        return list;
    }
}
