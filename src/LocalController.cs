/// <summary>
/// Completes init and inventory loading at once and treats every purchase as succeeded with null
/// data, so verification is queued without any store; prices show "local".
/// </summary>
public class LocalController : BaseIAPController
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

	protected override void RequestProductData()
	{
		OnInventorySuccess();
	}

	public override string getPriceLabel(string id)
	{
		return "local";
	}

	public override void PurchaseConsumableProduct(string key, string action_id)
	{
		OnPurchaseSucceeded(null);
	}

	public override bool IsValidProduct(string productId)
	{
		return true;
	}

	public override bool CanPurchase(string productId)
	{
		return true;
	}
}
