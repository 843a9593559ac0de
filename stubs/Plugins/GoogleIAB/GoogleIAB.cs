// Stand-in for Prime31's Google IAB plug-in (GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo): billing that answers unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
	public string productId, orderId, purchaseToken, developerPayload, originalJson, signature;
}

public class GoogleSkuInfo
{
	public string productId, title, price, priceCurrencyCode;
}

public class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void BillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
	internal static void Inventory(List<GooglePurchase> p, List<GoogleSkuInfo> s) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(p, s); }
	internal static void Purchased(GooglePurchase p) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(p); }
	internal static void PurchaseFailed(string e, int code) { if (purchaseFailedEvent != null) purchaseFailedEvent(e, code); }
	internal static void Consumed(GooglePurchase p) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }
	internal static void ConsumeFailed(string e) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(e); }
}

// Products come back as asked, with no price; a purchase is cancelled unless a test sets testPurchasesSucceed.
public class GoogleIAB
{
	public static bool testPurchasesSucceed;
	static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

	public static void init(string publicKey)
	{
		// publicKey is ignored and billing is always reported as supported, while the real plug-in
		// uses the key to check purchase signatures.
		PluginCallbacks.Later(GoogleIABManager.BillingSupported);
	}

	public static void queryInventory(string[] skus)
	{
		Debug.Log("GoogleIAB: queryInventory " + string.Join(",", skus));
		List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
		foreach (string sku in skus)
			infos.Add(new GoogleSkuInfo { productId = sku, title = sku, price = string.Empty, priceCurrencyCode = string.Empty });
		List<GooglePurchase> purchases = new List<GooglePurchase>(owned);
		PluginCallbacks.Later(() => GoogleIABManager.Inventory(purchases, infos));
	}

	public static void purchaseProduct(string sku, string developerPayload = "")
	{
		if (!testPurchasesSucceed)
		{
			Debug.Log("GoogleIAB: purchase of " + sku + " cancelled");
			PluginCallbacks.Later(() => GoogleIABManager.PurchaseFailed("User canceled", -1005));
			return;
		}
		// originalJson and signature stay null, unlike real purchases, which carry the signed
		// receipt data from Google Play.
		GooglePurchase p = new GooglePurchase { productId = sku, orderId = "test." + Guid.NewGuid(), purchaseToken = Guid.NewGuid().ToString(), developerPayload = developerPayload };
		owned.Add(p);
		PluginCallbacks.Later(() => GoogleIABManager.Purchased(p));
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase p = owned.Find(o => o.productId == sku);
		if (p == null)
		{
			PluginCallbacks.Later(() => GoogleIABManager.ConsumeFailed("Item not owned: " + sku));
			return;
		}
		owned.Remove(p);
		PluginCallbacks.Later(() => GoogleIABManager.Consumed(p));
	}
}
