/*
 * Switches the skills grid to numeric sorting before the shared info-dialog initialisation runs.
 */
using System.Collections;
using UnityEngine;

public class UnitInfoDialog : GenericInfoDialog<UnitInfoDialog>
{
	public static string get_prefab_path() {
		return "Dialogs/UnitInfoDialog";
	}
	
	//  public defs
	public override void init_dialog(Hashtable param)
	{
		this.skills_list.sorting = UIGrid.Sorting.Numeric;
		
		base.init_dialog(param);
	}
}
