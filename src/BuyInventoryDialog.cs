/// <summary>
/// Behaves as BuyDialog, with only an empty constructor added.
/// </summary>
public class BuyInventoryDialog : BuyDialog
{
	public BuyInventoryDialog()
	{
	}
}
