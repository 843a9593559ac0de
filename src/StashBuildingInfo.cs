/// <summary>
/// Fills the building info dialog for a stash. It shows the next level's build time when the
/// building is below max level, then the description, and, only for the player's own user, a money
/// bar labelled with the stored output (0 without a building). When no upgrade exists, the
/// next-level capacity passed is 0, and the stored amount and current capacity replace the current
/// and max-level capacities.
/// </summary>
public class StashBuildingInfo : GenericBuildingInfo 
{
    private BuildingBase _object;
    
    public StashBuildingInfo(BuildingInfoDialog dialog, Baseclass base_class) : base(dialog, base_class)
    {
    }
    
    public StashBuildingInfo(BuildingInfoDialog dialog, Baseclass base_class, BuildingBase obj) : base(dialog, base_class)
	{
        _object = obj;
    }
	
	public override void set_param() 
	{
		if (current_level < max_level)
			dialog.time_value.text = ObjectBase.class_baseclass_from_name(get_name_from_level(current_level + 1)).stage_length.seconds_to_time(4, false);
		   
        dialog.description_label.text = base_class.description;

        if (!Config.is_player_user())
            return;
        int curr = _object ? (int)_object.output : 0;
        dialog.setup_bar(null, LanguageManager.get_key("building_info_dialog_stash", new object[]{curr}), 
						 base_class.capacity, !dialog.has_upgrade ? 0 : next_level_baseclass.capacity, 0, 
						 !dialog.has_upgrade ? curr : base_class.capacity, 
						 !dialog.has_upgrade ? base_class.capacity : max_level_baseclass.capacity, "icon_hud_money");
	}
}
