/*
 * Info panel for the army camp. It adds two capacity bars: one for attacking troops and one for
 * defenders.
 */
using UnityEngine;

public class CampBuildingInfo : GenericBuildingInfo
{
	public CampBuildingInfo(BuildingInfoDialog dialog, Baseclass base_class) : base(dialog, base_class)
	{
	}
	
	override public void set_param()
	{
		base.set_param();
		
		//Units
		int units_size = UnitsCapacityManager.get_total_alive_units_size();
		int capacity = UnitsCapacityManager.get_total_units_capacity();
		// The upgrade's gain is the class capacity difference: 40 against 30 gives 10, so a total
		// of 100 becomes 110.
		int capacity_add = next_level_baseclass.capacity- base_class.capacity;
		dialog.setup_bar(null, LanguageManager.get_key("building_info_dialog_army", new object[] { units_size }), capacity, capacity + capacity_add, 0, units_size, capacity + capacity_add, "icon_troops_capacity");
		
		//Defence
		units_size = DefenceUnitsManager.total_size;
		capacity = UnitsCapacityManager.get_total_units_protectors_capacity();
		// Defender capacity comes from the _protectors_capacity parameter rather than the capacity
		// field.
		capacity_add = next_level_baseclass.get_param<int>("_protectors_capacity")- base_class.get_param<int>("_protectors_capacity");
		dialog.setup_bar(null, LanguageManager.get_key("building_info_dialog_army_defence", new object[] { units_size }), capacity, capacity + capacity_add, 0, units_size, capacity + capacity_add, "icon_defender");
	}	
}
