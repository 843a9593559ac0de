/*
 * Adds a troop capacity bar to the clan hall's info dialog, comparing this level's capacity with
 * the next and max levels; the label shows the building's output as an int, or 0 when the
 * constructor without a building was used.
 */
using UnityEngine;

public class ClanHallBuildingInfo : GenericBuildingInfo
{
    private BuildingBase _object;

    public ClanHallBuildingInfo(BuildingInfoDialog dialog, Baseclass base_class)
        : base(dialog, base_class)
    {
    }

    public ClanHallBuildingInfo(BuildingInfoDialog dialog, Baseclass base_class, BuildingBase building)
        : base(dialog, base_class)
    {
        _object = building;
    }

    public override void set_param()
    {
        base.set_param();
        Debug.Log(base_class.capacity);

        dialog.setup_bar(
            null,
            LanguageManager.get_key("building_info_dialog_hall_upgrade", _object == null ? 0 : (int)_object.output),
            base_class.capacity, next_level_baseclass.capacity, 0, max_level_baseclass.capacity,
            "Troops_capacity"
        );
    }
}
