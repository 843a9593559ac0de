/*
 * Maps each dialog type to a string path under Dialogs; two types are registered here.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogList
{
	public static Dictionary<DialogType, string> list = new Dictionary<DialogType, string>()
	{
		{ DialogType.BUY_MANY_DIALOG,  "Dialogs/BuyManyDialog" }, 
		{ DialogType.BUY_INVENTORY_SLOTS_DIALOG,  "Dialogs/BuyInventoryDialog" }
	};
}
