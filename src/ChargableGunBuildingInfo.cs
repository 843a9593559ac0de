/*
 * Fills a building info dialog for a gun building that holds charges. After the base gun rows it
 * adds a charges bar and a per-charge money cost bar. When the dialog has an upgrade, both bars
 * get current, next-level and max-level values; otherwise they get only current and max values.
 * The charges bar is kept in a field so that refresh can later redraw it with the building's
 * current output, while the cost bar is set up only once.
 */
using UnityEngine;

public class ChargableGunBuildingInfo : GunBuildingInfo
{
    protected InfoProgressItem charges_bar;
    protected bool upgrade = false;

    public ChargableGunBuildingInfo(BuildingInfoDialog dialog, Baseclass base_class, BuildingBase building)
        : base(dialog, base_class)
    {
        // The building supplies the charge count for both set_param and refresh; when it is null,
        // set_param shows zero charges and refresh does nothing.
        this.building = building;
    }

    public override void set_param()
    {
        base.set_param();

        // The charge count is the building's output truncated to int and clamped at zero: an
        // output of 3.7 gives 3, and a negative output gives 0.
        int max_charge = Mathf.Max(0, building == null ? 0 : (int)building.output);

        // The charge bar shows current charges: with an upgrade available against the max level's
        // capacity (the label adds the next level's gain), otherwise against this level's capacity.
        if (dialog.has_upgrade)
        {
            charges_bar = dialog.setup_bar(
                null,
                LanguageManager.get_key("building_info_dialog_charges_number", max_charge),
                base_class.capacity, next_level_baseclass.capacity, 0, max_charge,
                max_level_baseclass.capacity,
                "icon_charges"
                );
        }
        else
        {
            charges_bar = dialog.setup_bar(
                null,
                LanguageManager.get_key("building_info_dialog_charges_number", max_charge),
                base_class.capacity, 0, 0, max_charge, 
                base_class.capacity,
                "icon_charges"
                );
        }
        
        // Each cost is the money entry of the "charge" drop for one level's costs, parsed as a
        // float and negated, so a stored value of -50 is shown as 50.
        if (dialog.has_upgrade)
        {
            float charge_cur_cost = -float.Parse(Config.reward_manager.get_drop("charge", base_class.costs)["money"].ToString());
            float charge_next_max_cost = -float.Parse(Config.reward_manager.get_drop("charge", next_level_baseclass.costs)["money"].ToString());
            float charge_max_max_cost = -float.Parse(Config.reward_manager.get_drop("charge", max_level_baseclass.costs)["money"].ToString());

            dialog.setup_bar(
                null,
                LanguageManager.get_key("building_info_dialog_charge_cost"),
                charge_cur_cost,
                charge_next_max_cost, 0, charge_max_max_cost,
                "icon_hud_money"
            );
        }
        else
        {
            float charge_cur_max_cost = -float.Parse(Config.reward_manager.get_drop("charge", base_class.costs)["money"].ToString());
            float charge_max_max_cost = -float.Parse(Config.reward_manager.get_drop("charge", max_level_baseclass.costs)["money"].ToString());

            dialog.setup_bar(
                null,
                LanguageManager.get_key("building_info_dialog_charge_cost"),
                charge_cur_max_cost,
                0, 0, charge_max_max_cost,
                "icon_hud_money"
            );
        }     
    }

    /// <summary>
    /// Only the charges bar is redrawn, and only for the player's own view with a building present;
    /// the cost bar stays as set_param left it. It reuses charges_bar, which only set_param
    /// assigns, so set_param has to run first.
    /// </summary>
    public override void refresh()
    {
        if (Config.is_player_user() && building != null)
        {
            int max_charge = Mathf.Max(0, (int)building.output);

            if (dialog.has_upgrade)
            {
                dialog.refresh_bar(
                    charges_bar,
                    LanguageManager.get_key("building_info_dialog_charges_number", max_charge),
                    base_class.capacity, next_level_baseclass.capacity, 0, max_charge, max_level_baseclass.capacity,
                    "icon_charges"
                    );
            }
            else
            {
                dialog.refresh_bar(
                    charges_bar,
                    LanguageManager.get_key("building_info_dialog_charges_number", max_charge),
                    base_class.capacity, 0, 0, max_charge,
                    base_class.capacity,
                    "icon_charges"
                    );
            }
        }
    }
}
