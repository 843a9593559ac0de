/*
 * Reports init success at once, but its product request and purchase steps only log or do nothing.
 * As a result, inventory success and purchase results are never reported from here.
 */
using UnityEngine;

public class StoreKitController : BaseIAPController
{
	protected override void InitController()
	{
		OnInited();
	}

	protected override void addCallbacks()
	{
	}

	protected override void removeCallbacks()
	{
	}

	private void restoreTransactionsFinishedEvent()
	{
		RtsDebug.Log("IOS", "restoreTransactionsFinishedEvent", null);
	}

	private void restoreTransactionsFailedEvent(string error)
	{
		RtsDebug.Log("IOS", "restoreTransactionsFailedEvent " + error, null);
	}

	protected override void RequestProductData()
	{
		RtsDebug.Log("IOS", "RequestProductData", null);
	}

	public override string getPriceLabel(string id)
	{
		return id;
	}

	public override void PurchaseConsumableProduct(string key, string action_id)
	{
	}
}
