// Stand-in for the Google Play billing plug-in (GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo).
// It answers unpaid: billing is supported, every purchase fails, and the inventory is empty unless a
// test's own call to markOwned has put a product in it. Events fire at once, inside the call.
using System;
using System.Collections.Generic;

public class GoogleIAB
{
	private static List<string> owned = new List<string>();

	public static void init(string publicKey)
	{
		GoogleIABManager.billingSupported();
	}

	public static void unbindService()
	{
	}

	public static void queryInventory(string[] skus)
	{
		List<GooglePurchase> purchases = new List<GooglePurchase>();
		foreach (string productId in owned)
			purchases.Add(new GooglePurchase(productId, GooglePurchase.GooglePurchaseState.Purchased));
		List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
		foreach (string productId in skus)
			infos.Add(new GoogleSkuInfo(productId));
		GoogleIABManager.queryInventorySucceeded(purchases, infos);
	}

	public static void purchaseProduct(string sku)
	{
		GoogleIABManager.purchaseFailed("purchase of " + sku + " not available (billing stand-in)");
	}

	// Test hooks: only a test's own call marks a product owned.
	public static void markOwned(string productId)
	{
		if (!owned.Contains(productId))
			owned.Add(productId);
	}

	public static void clearOwned()
	{
		owned.Clear();
	}
}

public class GoogleIABManager
{
#pragma warning disable 0067 // the events this stand-in never raises: billing is always supported, no purchase succeeds
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
#pragma warning restore 0067

	internal static void billingSupported()
	{
		if (billingSupportedEvent != null)
			billingSupportedEvent();
	}

	internal static void queryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		if (queryInventorySucceededEvent != null)
			queryInventorySucceededEvent(purchases, skus);
	}

	internal static void purchaseFailed(string error)
	{
		if (purchaseFailedEvent != null)
			purchaseFailedEvent(error);
	}
}

public class GooglePurchase
{
	public enum GooglePurchaseState
	{
		Purchased,
		Canceled,
		Refunded
	}

	public string productId { get; private set; }
	public GooglePurchaseState purchaseState { get; private set; }

	public GooglePurchase(string productId, GooglePurchaseState purchaseState)
	{
		this.productId = productId;
		this.purchaseState = purchaseState;
	}

	public override string ToString()
	{
		return "<GooglePurchase> productId: " + productId + ", purchaseState: " + purchaseState;
	}
}

public class GoogleSkuInfo
{
	public string productId { get; private set; }

	public GoogleSkuInfo(string productId)
	{
		this.productId = productId;
	}
}
