/*
 * Runs the Google Play purchase path through the GoogleIABManager events that addCallbacks
 * subscribes. RequestProductData asks for the inventory of every configured good; on_inventory
 * stores the SKU details and the owned purchases, then resends those purchases to the server. A
 * new purchase goes the same way through on_purchase and send_purchases. The server's answer
 * reaches loadNetworkResponce, which consumes the rewarded products, and on_consumed then drops
 * them from _not_consumed. _products, _not_consumed and _action_id are the state these callbacks
 * share.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Google Play billing (Prime31 GoogleIAB). A bought product stays owned until the server has
/// rewarded it (google_iab_purchases_rewarded); only then is it consumed. Owned products found at
/// start are sent for verification again.
/// </summary>
public class IAPController : BaseIAPController
{
	/// <summary>
	/// Filled only by on_inventory, so until the first inventory arrives every product is invalid
	/// and getPriceLabel shows the billing_not_available text.
	/// </summary>
	private Dictionary<string, GoogleSkuInfo> _products = new Dictionary<string, GoogleSkuInfo>();
	/// <summary>
	/// Replaced by each inventory result, added to by on_purchase and trimmed by order id in
	/// on_consumed.
	/// </summary>
	private List<GooglePurchase> _not_consumed = new List<GooglePurchase>();
	/// <summary>
	/// Used as the purchase's action_id only when the store returns an empty developer payload.
	/// </summary>
	private string _action_id = string.Empty;

	protected override void addCallbacks()
	{
		GoogleIABManager.billingSupportedEvent += OnInited;
		GoogleIABManager.queryInventorySucceededEvent += on_inventory;
		GoogleIABManager.purchaseSucceededEvent += on_purchase;
		GoogleIABManager.purchaseFailedEvent += on_purchase_failed;
		GoogleIABManager.consumePurchaseSucceededEvent += on_consumed;
		GoogleIABManager.consumePurchaseFailedEvent += on_consume_failed;
	}

	protected override void removeCallbacks()
	{
		GoogleIABManager.billingSupportedEvent -= OnInited;
		GoogleIABManager.queryInventorySucceededEvent -= on_inventory;
		GoogleIABManager.purchaseSucceededEvent -= on_purchase;
		GoogleIABManager.purchaseFailedEvent -= on_purchase_failed;
		GoogleIABManager.consumePurchaseSucceededEvent -= on_consumed;
		GoogleIABManager.consumePurchaseFailedEvent -= on_consume_failed;
	}

	// The app's licence key is its billing public key.
	protected override void InitController()
	{
		GoogleIAB.init(HardConfig.release_key);
	}

	protected override void RequestProductData()
	{
		List<string> skus = new List<string>();
		foreach (DictionaryEntry good in SharedConfig.goods)
		{
			// The store SKU is each good's "id" field, not its key in SharedConfig.goods;
			// PurchaseConsumableProduct maps key to id the same way.
			skus.Add((good.Value as Hashtable)["id"].ToString());
		}
		GoogleIAB.queryInventory(skus.ToArray());
	}

	private void on_inventory(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		_products.Clear();
		foreach (GoogleSkuInfo sku in skus) _products[sku.productId] = sku;
		// The list from the callback is assigned, not copied, so later Add and RemoveAll calls
		// change that same list.
		_not_consumed = purchases;
		OnInventorySuccess();
		// Resends every owned purchase, so one bought in an earlier session but never rewarded
		// reaches the server again.
		ConsumeIfNeeded();
	}

	public override string getPriceLabel(string id)
	{
		GoogleSkuInfo sku;
		if (_products.TryGetValue(id, out sku) && !string.IsNullOrEmpty(sku.price)) return sku.price;
		return LanguageManager.get_key("billing_not_available");
	}

	public override bool IsValidProduct(string product_id)
	{
		return _products.ContainsKey(product_id);
	}

	public override void PurchaseConsumableProduct(string key, string action_key = "")
	{
		string product_id = (SharedConfig.goods[key] as Hashtable)["id"] as string;
		// This is set before the validity check, so even a rejected attempt replaces the previous
		// action key.
		_action_id = action_key;
		if (!IsValidProduct(product_id))
		{
			OnPurchaseFailed("Product " + key + " is invalid");
			return;
		}
		// The action key is passed as the developer payload; send_purchases reads it back from the
		// purchase.
		GoogleIAB.purchaseProduct(product_id, action_key);
	}

	private void on_purchase(GooglePurchase purchase)
	{
		_not_consumed.Add(purchase);
		send_purchases(new List<GooglePurchase> { purchase });
	}

	private void on_purchase_failed(string error, int code)
	{
		OnPurchaseFailed(error + " (" + code + ")");
	}

	/// <summary>
	/// Sends owned purchases to verify_purchase, keyed by order id.
	/// </summary>
	private void send_purchases(List<GooglePurchase> purchases)
	{
		// When offline nothing is sent, and the purchases stay in _not_consumed for the next
		// ConsumeIfNeeded or inventory.
		if (purchases.Count == 0 || !Config.is_connected) return;
		Hashtable goods = new Hashtable();
		foreach (GooglePurchase p in purchases)
		{
			// Each purchase is encoded as its own JSON string and the whole map is encoded again
			// below, so "purchases" holds JSON whose values are JSON strings. Two purchases with
			// the same order id collapse into one entry.
			goods[p.orderId] = MiniJsonExtensions.toJson(new Hashtable {
				{ "product_id", p.productId },
				{ "action_id", string.IsNullOrEmpty(p.developerPayload) ? _action_id : p.developerPayload },
				{ "order_id", p.orderId },
				{ "purchase_token", p.purchaseToken },
				{ "signature", p.signature },
				{ "original_json", p.originalJson }
			});
		}
		Hashtable data = new Hashtable { { "purchases", MiniJsonExtensions.toJson(goods) } };
		socialapi.DORDAVIOSocApi.add_generic_user_info(data);
		OnPurchaseSucceeded(data);
	}

	public override void ConsumeIfNeeded()
	{
		send_purchases(_not_consumed);
	}

	public override void fixPurchases()
	{
		RequestProductData();
	}

	/// <summary>
	/// The server lists each sent purchase with is_consumed: rewarded ones are consumed in the store.
	/// </summary>
	public override void loadNetworkResponce(Hashtable data)
	{
		ArrayList rewarded = data["google_iab_purchases_rewarded"] as ArrayList;
		if (rewarded == null) return;
		// warned becomes true only while a listener is set, so the listener fires at most once per
		// response. With no onPurchaseFailedToReward, an unrewarded purchase still ends through
		// OnPurchaseFinished.
		bool warned = false;
		foreach (Hashtable transaction in rewarded)
		{
			if (bool.Parse(transaction["is_consumed"].ToString()))
			{
				// Consumes by product id; when it succeeds, on_consumed removes the purchase by
				// its order id.
				GoogleIAB.consumeProduct(transaction["product_id"].ToString());
			}
			else if (!warned && onPurchaseFailedToReward != null)
			{
				warned = true;
				onPurchaseFailedToReward();
			}
		}
		// a purchase the server did not reward ends as failed, so the payment box closes without the reward's completion
		if (warned)
		{
			if (Config.is_connected && onPurchaseCompleted != null) onPurchaseCompleted(false);
		}
		else
			OnPurchaseFinished();
	}

	private void on_consumed(GooglePurchase purchase)
	{
		// Removes every entry with that order id, so duplicates go too.
		_not_consumed.RemoveAll(p => p.orderId == purchase.orderId);
	}

	private void on_consume_failed(string error)
	{
		RtsDebug.Log("IAP", "Consume failed " + error);
	}
}
