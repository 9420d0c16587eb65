// Stands in for the Android in-app billing plug-in (AndroidInAppPurchaseManager and its templates):
// a store that answers unpaid. Products come from setting PJ1_STORE_PRODUCTS
// ("sku:priceMicros:currency,..."; none by default), setup succeeds, and a purchase or consume
// fails as not paid unless a test calls SetPaidForTest(true). Results come back at once.
using System;
using System.Collections.Generic;
using System.Linq;

public class GoogleProductTemplate
{
	public string SKU, priceCurrencyCode;
	public long priceAmountMicros;
}

public class GooglePurchaseTemplate
{
	public string SKU, originalJson, signature = string.Empty;
}

public class BillingResult
{
	public readonly bool isSuccess;
	public readonly string message;
	public readonly GooglePurchaseTemplate purchase;
	public BillingResult(bool isSuccess, string message, GooglePurchaseTemplate purchase = null) { this.isSuccess = isSuccess; this.message = message; this.purchase = purchase; }
}

public class AndroidInventory
{
	public List<GoogleProductTemplate> products = new List<GoogleProductTemplate>();
	public List<GooglePurchaseTemplate> purchases = new List<GooglePurchaseTemplate>();
}

public class AndroidInAppPurchaseManager
{
	static AndroidInAppPurchaseManager _instance;
	static bool _paid;
	public static AndroidInAppPurchaseManager instance => _instance ??= new AndroidInAppPurchaseManager();
	public static event Action<BillingResult> ActionBillingSetupFinished, ActionRetrieveProducsFinished, ActionProductPurchased, ActionProductConsumed;

	readonly List<string> _skus = new List<string>();
	public AndroidInventory inventory { get; private set; }

	// Test-only: lets the next purchases and consumes report paid.
	public static void SetPaidForTest(bool paid) { _paid = paid; }

	public void addProduct(string SKU)
	{
		if (!_skus.Contains(SKU))
			_skus.Add(SKU);
	}

	public void loadStore(string base64EncodedPublicKey)
	{
		inventory = new AndroidInventory();
		ActionBillingSetupFinished?.Invoke(new BillingResult(true, "Setup successful."));
	}

	// Details for the registered SKUs that the store setting lists.
	public void retrieveProducDetails()
	{
		inventory.products = (Environment.GetEnvironmentVariable("PJ1_STORE_PRODUCTS") ?? "")
			.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim().Split(':'))
			.Where(f => f.Length == 3 && _skus.Contains(f[0]) && long.TryParse(f[1], out _))
			.Select(f => new GoogleProductTemplate { SKU = f[0], priceAmountMicros = long.Parse(f[1]), priceCurrencyCode = f[2] })
			.ToList();
		ActionRetrieveProducsFinished?.Invoke(new BillingResult(true, "Inventory refresh done."));
	}

	public void purchase(string SKU)
	{
		if (!_paid || !inventory.products.Any(p => p.SKU == SKU))
		{
			ActionProductPurchased?.Invoke(new BillingResult(false, "Not paid."));
			return;
		}
		GooglePurchaseTemplate p = new GooglePurchaseTemplate { SKU = SKU, originalJson = System.Text.Json.JsonSerializer.Serialize(new { orderId = "test." + Guid.NewGuid().ToString("N"), productId = SKU, purchaseToken = Guid.NewGuid().ToString("N") }) };
		inventory.purchases.Add(p);
		ActionProductPurchased?.Invoke(new BillingResult(true, "Paid (test).", p));
	}

	public void consume(string SKU)
	{
		GooglePurchaseTemplate p = inventory.purchases.FirstOrDefault(x => x.SKU == SKU);
		if (!_paid || p == null)
		{
			ActionProductConsumed?.Invoke(new BillingResult(false, "Not paid."));
			return;
		}
		inventory.purchases.Remove(p);
		ActionProductConsumed?.Invoke(new BillingResult(true, "Consumed (test).", p));
	}
}
