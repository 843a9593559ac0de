/// <summary>
/// Extends the generic building info, for the player's own user only, with a money bar. Its label
/// shows the storage's formatted money, or "0" when the building is not a StorageBase, and the bar
/// receives the current, next-level and max-level capacities.
/// </summary>
public class StorageBuildingInfo : GenericBuildingInfo 
{
	public StorageBuildingInfo(BuildingInfoDialog dialog, Baseclass base_class, BuildingBase building) : base(dialog, base_class, building)
	{
	}
	
	public override void set_param() 
	{
        base.set_param();
        
        if (false == Config.is_player_user())
            return;
        
        StorageBase storage = building as StorageBase;
        dialog.setup_bar(null, LanguageManager.get_key(dialog.has_upgrade ? "building_info_dialog_storage_upgrade" : "building_info_dialog_storage", new object[] {storage ? storage.money_for_info.format_cost(" ") : "0"}), 
						             base_class.capacity, next_level_baseclass.capacity, 0, max_level_baseclass.capacity, "icon_hud_money");

    }
}
