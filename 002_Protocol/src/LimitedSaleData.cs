/*
 * Models a time-limited sale. SetData fills the start and end times, the purchase count and the
 * packages of CommonPrize from a server XML node, and IsAvailable decides whether the sale is on.
 * Each Package resolves its display price through HtPID and the db_product table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

public class LimitedSaleData {
	
	public class Package {
		public Package() { }
	
		private int _id = -1;

		private List<CommonPrize> _prizesList = new List<CommonPrize>();


		public int Id {
			get {
				return _id;
			}
			set {
				_id = value;
			}
		}

		public void AddPrize(CommonPrize prize) {
			_prizesList.Add(prize);
		}

		public CommonPrize GetPrize(int index) {
			// There is no range check here, so an out-of-range index throws from the list.
			return _prizesList[index];
		}

		public int PrizeCount {
			get {
				return _prizesList.Count;
			}
		}

		public string Price {
			get {
				float price = 0.0f;
				HtPID.Name productEnumName = HtPID.GetPackageIdProductName(_id);
				HtPID.PInfo pInfo = HtPID.GetPInfo(productEnumName);
				string currency = pInfo.currencyCode;
				// Only these five currency codes are looked up directly; any other code falls back
				// to the USD column.
				switch ( currency ) {
					case "KRW":
					case "USD":
					case "JPY":
					case "CNY":
					case "EUR":
						break;
					default:
						currency = "USD";
						break;
				}

				// Reads the db_product row named by the product enum, in the column named by the
				// currency.
				price = TableData.GetFloat("db_product", productEnumName.ToString(), currency);
				return HtPID.SetCurrency(price, currency);
			}
		}
	}

	//----------------------------------------

	public void AddPackage(Package package) { 
		_packageList.Add(package);
	}

	public Package GetPackageFromId(int id) {
		for ( int i = 0; i < PackageCount; ++i ) { 
			// Returns the first package with a matching id, or null.
			if ( _packageList[i].Id == id ) { 
				return _packageList[i]; 
			}
		}
		return null;
	}

	public Package GetPackageFromIndex(int index) {
		if ( index >= 0 && index < _packageList.Count ) { 
			return _packageList[index];
		}
		return null;
	}
	
	public bool IsAvailable() {
		bool on = false;

		// Checks run in this order: the user option, the purchase cap of MaxCount (3), the
		// map-clear requirement, then the time window.
		if ( OptionConfig.GetRejectionLimitedSale() ) {
			return false;
		}

		if ( _cur_purchase_count >= MaxCount ) {
			return false;
		} 

		bool clear = MapUtil.CheckClear(MapInfo.HISTORY_THIRD, (int)MapInfo.ThirdHistoryMap.MAX, (int)MapStep.Class.PERFECT);
		if (!clear)
			return false;

		long now = Util.GetUnixTimestampUtcNow();
		// The window includes its start and excludes its end: with start 100 and end 200, a now of
		// 200 is off, and any time before 100 is also off.
		if ( now >= _start_date ) {
			if (now < _end_date)
				on = true;
			else
				on = false;
		}
		return on;
	}
	
	public void SetData(XmlNode limitedSaleNode) {
		// Dates are parsed with ToInt32, so values outside the int range throw OverflowException
		// before reaching the long fields.
		_start_date = System.Convert.ToInt32(limitedSaleNode.Attributes["start_date"].Value);
		_end_date = System.Convert.ToInt32(limitedSaleNode.Attributes["end_date"].Value);
		_cur_purchase_count = System.Convert.ToInt32(limitedSaleNode.Attributes["cur_purchase_count"].Value);
		
		// Packages are appended without clearing, so calling SetData twice keeps the earlier
		// packages too.
		XmlNodeList packageList = limitedSaleNode.SelectNodes("packages/package");
		foreach (XmlNode packageNode in packageList) {
			Package package = new Package();
			package.Id = System.Convert.ToInt32(packageNode.Attributes["id"].Value);

			XmlNodeList prizesList = packageNode.SelectNodes("prizes/prize");
			foreach (XmlNode prizeNode in prizesList) {
				CommonPrize prize = new CommonPrize(prizeNode);
				package.AddPrize(prize);
			}

			_packageList.Add(package);
		}
	}

	private long _start_date = 0;
	private long _end_date = 0;
	private int _cur_purchase_count = 0;

	private List<Package> _packageList = new List<Package>();

	public const int MaxCount = 3;

	public long StartDate {
		get {
			return _start_date;
		}
		set {
			_start_date = value;
		}
	}

	public long EndDate {
		get {
			return _end_date;
		}
		set {
			_end_date = value;
		}
	}

	public int CurPurchaseCount {
		get {
			return _cur_purchase_count;
		}
		set {
			_cur_purchase_count = value;
		}
	}

	public int PackageCount {
		get { 
			return _packageList.Count;
		}
	}

}
