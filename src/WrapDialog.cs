using System.Collections;

/// <summary>
/// Opens a dialog of type T by its prefab path, for dialogs used where no instance is at hand.
/// </summary>
public class WrapDialog<T> where T : BaseDialog
{
	public static T show_dialog(Hashtable param = null)
	{
		return GenericBaseDialog<T>.show_dialog(param);
	}
}
