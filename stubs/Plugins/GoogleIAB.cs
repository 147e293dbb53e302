// Stands in for the Prime31 Google In-App Billing plug-in (GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo): billing supported, every SKU priced, no purchase paid unless a test says so.
using System;
using System.Collections.Generic;
using Prime31;

public class GooglePurchase
{
	public string orderId;
	public string productId;
	public long purchaseTime;
	public string purchaseToken;
}

public class GoogleSkuInfo
{
	public string productId;
	public string price;
}

public static class GoogleIAB
{
	// for tests only: while true, purchaseProduct is paid (until the engine is reset); unpaid by default
	public static bool testPurchasesPaid
	{
		get
		{
			GoogleIABManager manager = AbstractManager.find<GoogleIABManager>();
			return manager != null && manager.testPurchasesPaid;
		}
		set { AbstractManager.get<GoogleIABManager>().testPurchasesPaid = value; }
	}

	public static void init(string publicKey)
	{
		AbstractManager.get<GoogleIABManager>().init();
	}

	public static void setAutoVerifySignatures(bool shouldVerify)
	{
	}

	public static void queryInventory(string[] skus)
	{
		AbstractManager.get<GoogleIABManager>().queryInventory(skus);
	}

	public static void purchaseProduct(string sku)
	{
		AbstractManager.get<GoogleIABManager>().purchaseProduct(sku);
	}

	public static void consumeProduct(string sku)
	{
		AbstractManager.get<GoogleIABManager>().consumeProduct(sku);
	}

	public static void consumeProducts(string[] skus)
	{
		foreach (string sku in skus)
		{
			consumeProduct(sku);
		}
	}
}

// the store's side: what it keeps for this device while the app runs, and its answers, raised on a later frame
public class GoogleIABManager : AbstractManager
{
	// billing response codes of the store
	public const int RESPONSE_USER_CANCELED = 1;
	public const int RESPONSE_ITEM_ALREADY_OWNED = 7;

	// the store's price tiers; a SKU ending in digit n sells at tier n
	private static readonly string[] PRICE_TIERS = { "$0.99", "$1.99", "$4.99", "$9.99", "$19.99", "$49.99", "$99.99" };

	public static event Action billingSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
#pragma warning disable 0067 // billing is always supported here, and the inventory always found
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<string> queryInventoryFailedEvent;
#pragma warning restore 0067
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	public bool testPurchasesPaid;
	// purchases paid and not yet consumed, by SKU
	private Dictionary<string, GooglePurchase> _owned = new Dictionary<string, GooglePurchase>();

	public void init()
	{
		later(() => billingSupportedEvent?.Invoke());
	}

	public void queryInventory(string[] skus)
	{
		List<GoogleSkuInfo> products = new List<GoogleSkuInfo>();
		List<GooglePurchase> purchases = new List<GooglePurchase>();
		foreach (string sku in skus)
		{
			GoogleSkuInfo info = new GoogleSkuInfo();
			info.productId = sku;
			info.price = PRICE_TIERS[char.IsDigit(sku[sku.Length - 1]) ? (sku[sku.Length - 1] - '0') % PRICE_TIERS.Length : 0];
			products.Add(info);
			if (_owned.ContainsKey(sku))
			{
				purchases.Add(_owned[sku]);
			}
		}
		later(() => queryInventorySucceededEvent?.Invoke(purchases, products));
	}

	public void purchaseProduct(string sku)
	{
		if (!testPurchasesPaid)
		{
			later(() => purchaseFailedEvent?.Invoke("Purchase not paid: " + sku, RESPONSE_USER_CANCELED));
			return;
		}
		if (_owned.ContainsKey(sku))
		{
			later(() => purchaseFailedEvent?.Invoke("Item already owned: " + sku, RESPONSE_ITEM_ALREADY_OWNED));
			return;
		}

		GooglePurchase purchase = new GooglePurchase();
		purchase.productId = sku;
		purchase.orderId = "GPA." + Guid.NewGuid().ToString("N").Substring(0, 20);
		purchase.purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		purchase.purchaseToken = Guid.NewGuid().ToString("N");
		_owned[sku] = purchase;
		later(() => purchaseSucceededEvent?.Invoke(purchase));
	}

	public void consumeProduct(string sku)
	{
		GooglePurchase purchase;
		if (_owned.TryGetValue(sku, out purchase))
		{
			_owned.Remove(sku);
			later(() => consumePurchaseSucceededEvent?.Invoke(purchase));
		}
		else
		{
			later(() => consumePurchaseFailedEvent?.Invoke("Item not owned: " + sku));
		}
	}
}
