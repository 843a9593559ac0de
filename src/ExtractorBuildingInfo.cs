/*
 * Fills the building info dialog with bars for an extractor. set_param adds a stored-output bar
 * against capacity, for player users only, and always adds a per-hour production bar. refresh
 * updates only the stored-output bar, so set_param must run first to create _resource_bar.
 */
using UnityEngine;

public class ExtractorBuildingInfo : GenericBuildingInfo
{
    private BuildingBase _object;

    private InfoProgressItem _resource_bar;

    public ExtractorBuildingInfo(BuildingInfoDialog dialog, Baseclass base_class) : base(dialog, base_class)
    {
    }

    /// <summary>
    /// Only this constructor stores the building. With the other one, _object stays null, the
    /// amount shown is 0, and refresh does nothing.
    /// </summary>
    public ExtractorBuildingInfo(BuildingInfoDialog dialog, Baseclass base_class, BuildingBase building) : base(dialog, base_class)
    {
        _object = building;
    }

    public override void set_param()
    {
        base.set_param();

        if (Config.is_player_user())
        {
            int amount = _object ? (int)_object.output : 0;
            // A negative output is clamped to 0 before it is shown.
            amount = amount >= 0? amount : 0; 

            string label = LanguageManager.get_key("building_info_dialog_res_max", new object[] { amount });
            // Without an upgrade, the arguments carry the current amount and current capacity,
            // with 0 for the next level. With an upgrade, they carry the current capacity and the
            // max-level capacity instead.
            _resource_bar = dialog.setup_bar(null, label, base_class.capacity, !dialog.has_upgrade ? 0 : next_level_baseclass.capacity, 0, !dialog.has_upgrade ? amount : base_class.capacity, !dialog.has_upgrade ? base_class.capacity : max_level_baseclass.capacity, "icon_hud_money");
        }

        string output_Label = LanguageManager.get_key("building_info_dialog_res_perhour");
        // For a boosted extractor, the label gets the base per-hour output followed by an NGUI
        // colour tag and a "+".
        if ((_object is ExtractorBase) && (_object as ExtractorBase).boosted == true)
        {
            output_Label = output_Label + " " + base_class.output_perhour + " [00FF00]+";
        }
        dialog.setup_bar(null, output_Label, base_class.output_perhour, next_level_baseclass.output_perhour, 0
                         , max_level_baseclass.output_perhour, "icon_money_produce");
    }

    /// <summary>
    /// Only the stored-output bar is refreshed; the per-hour bar keeps the values set in set_param.
    /// </summary>
    public override void refresh()
    {
        if (Config.is_player_user() && _object)
        {
            int amount = _object ? (int)_object.output : 0;
            amount = amount >= 0 ? amount : 0; 
            
            string label = LanguageManager.get_key("building_info_dialog_res_max", new object[] { amount });
            dialog.refresh_bar(_resource_bar, label, base_class.capacity, !dialog.has_upgrade ? 0 : next_level_baseclass.capacity, 0, !dialog.has_upgrade ? amount : base_class.capacity, !dialog.has_upgrade ? base_class.capacity : max_level_baseclass.capacity, "icon_hud_money");
        }
    }
}
