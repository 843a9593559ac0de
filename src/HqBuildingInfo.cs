/*
 * Adds headquarters rows to the building info dialog, only when the viewer owns the base. It shows
 * a money-capacity bar and, when an upgrade exists, a grid of buildings whose placement limits
 * change at the next level.
 */
using System;
using System.Collections;

using UnityEngine;

public class HqBuildingInfo : GenericBuildingInfo
{
    public HqBuildingInfo(BuildingInfoDialog dialog, Baseclass base_class, BuildingBase building) : base(dialog, base_class, building)
    {
    }

    public override void set_param()
    {
        base.set_param();
		
        // When viewing another user's base, only the generic rows set by the base class are shown.
        if (Config.app_user.user_id != Config.current_user.user_id)
            return;
		
        int max_money = ((building as HeadquarterBase).money_for_info);

        dialog.setup_bar(null, LanguageManager.get_key("building_info_dialog_res_max", max_money), base_class.capacity, next_level_baseclass.capacity, 0, max_money, max_level_baseclass.capacity, "icon_hud_money");

        if (!dialog.has_upgrade)
            return;

        dialog.items_container.gameObject.SetActive(dialog.has_upgrade);
        dialog.description_label.gameObject.SetActive(!dialog.has_upgrade);
        dialog.desc_title.text = LanguageManager.get_key("building_info_dialog_unlocked_label");
			
        GameObject item = ResourcesManager.GetPrefab("UIItems/BuildingsUnlockedItem") as GameObject;

        // Each building tag's limit is compared between this level and the next. Unchanged limits
        // and tags with no shoppable class for the user's race are skipped. Each key must also
        // exist in the next level's table, or the unboxing cast throws.
        if(next_level_baseclass.get_param<object>("_limitations") != null && base_class.get_param<object>("_limitations") != null)
        {
            foreach (DictionaryEntry obj in base_class.get_param<Hashtable>("_limitations"))
            {

                int limit = (int)next_level_baseclass.get_param<Hashtable>("_limitations")[obj.Key];

                if (limit == (int) obj.Value)
                    continue;

                Baseclass limited_building = ObjectsList.get_shoppable_baseclass_by_tag(obj.Key.ToString(), Config.app_user.race);
                if (limited_building == null)
                    continue;

                GameObject _item = NGUITools.AddChild(dialog.items_container.gameObject, item);
                // The current limit is appended to the item name, which the alphabetic grid sort
                // below uses.
                _item.name = _item.name + obj.Value;
                BuildingsUnlockedItem limit_item = _item.GetComponent<BuildingsUnlockedItem>();
                TooltipTarget tooltip = limit_item.setup_tooltip(limit_item.gameObject, LanguageManager.get_key(limited_building.name), TooltipType.String);

                if (tooltip != null)
                {
                    tooltip.margin.z = -30f;
                }
                // Passes the increase in the limit, e.g. 2 now and 3 next gives 1. When the
                // current limit is 0, 0 is passed.
                limit_item.init(limited_building, (int) obj.Value != 0? limit - (int) obj.Value : 0);
            }
        }

        // Lays out the unlocked items in 92-unit cells sorted by name.
        dialog.items_container.cellWidth = 92;
        dialog.items_container.cellHeight = 92;
        dialog.items_container.sorting = UIGrid.Sorting.Alphabetic;
        dialog.items_container.Reposition();
			
			
    }
}
