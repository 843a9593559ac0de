/*
 * Camp building that adds a deploy button to its menu, shows a label with alive unit size against
 * total unit capacity on each tick, and opens a camp info dialog on the player's own base. The
 * label is found once the prefab loads and is hidden when Config.is_player_user() is false.
 */
using System.Collections;

using UnityEngine;

public class CampObjectBase: BuildingBase
{
    private UILabel _label;

    //--------------
    // Public Methods
    //--------------

    public override bool execute_tool()
    {
        base.execute_tool();
        _current_menu.add_deploy_button();
        return true;
    }

    protected override void tick()
    {
        base.tick();

        // _label stays null until on_prefab_loaded runs, so ticks before that skip the update.
        if (_label != null)
        {
            _label.text = UnitsCapacityManager.get_total_alive_units_size().ToString() + "/" + UnitsCapacityManager.get_total_units_capacity().ToString();
        }
    }

    public override void show_info_window()
    {
        if (!Config.is_player_user())
        {
            base.show_info_window();
            return;
        }

        var parameters = new Hashtable
        {
            {"baseclass", base_class},
            {"upgrade", false},
            {"object", null}
        };
        CampInfoDialog.show_dialog(parameters);
    }

    public override void on_prefab_loaded()
    {
        base.on_prefab_loaded();
        _label = _prefab.GetComponentInChildren<UILabel>();
        _label.enabled = Config.is_player_user();
    }

    protected override void play_select_sound()
    {
        SoundManager.Instance.play("select_military_building", object_transform.position);
    }
}
