/*
 * Headquarters building that marks itself as the HQ. Its menu gets a reactivate-mines button when
 * MinesRechargeManager reports a recharge cost. Its drop is a queued "try_drop" command carrying
 * its position and level. On a local upgrade it writes the new level into the user's hq_level
 * before the base upgrade runs.
 */
using UnityEngine;

public class HeadquarterBase : LootBuilding
{
    public override bool is_hq
    {
        get
        {
            return true;
        }
    }

    public HeadquarterBase()
        : base()
    {
    }

    public override bool execute_tool()
    {
        bool ret = base.execute_tool();

        int recharge_cost = Singleton<MinesRechargeManager>.Instance.get_total_recharge_cost();

        // The button is added only when the recharge cost is above zero and a menu is open.
        if (recharge_cost > 0 && _current_menu)
        {
            _current_menu.add_reactivate_mines_button(recharge_cost);
        }

        return ret;
    }

    protected override void try_drop()
    {
        // Instead of dropping locally, queues a try_drop request keyed "destroy_hq_bld_chance"
        // with the object's position and its class level.
        Config.request_queue.add_queued_command("try_drop", new System.Collections.Hashtable
            {
                {"key", "destroy_hq_bld_chance"},
                {"position", object_transform.position},
                {"hq_level", base_class.level}
            });
    }

    public override Vector3 shadow_size
    {
        get
        {
            // The shadow is 1.2 times the footprint on both axes.
            return new Vector3(width * Config.CELL_SIZE * 1.2f, 0, height * Config.CELL_SIZE * 1.2f);
        }
    }

    public override Vector2 shadow_margin
    {
        get
        {
            return new Vector2(2, -2);
        }
    }

    protected override void play_select_sound()
    {
        MonoSingleton<SoundManager>.Instance.play("shtab", object_transform.position, false);
    }

    public override System.Collections.Hashtable process_local_try_upgrade(System.Collections.Hashtable json, RequestData requset_data, System.Collections.Hashtable obj_data)
    {
        var newUser = json["user"] as System.Collections.Hashtable;
        // The user's hq_level in the response JSON is set from get_input_class()'s level before
        // the base upgrade handling runs.
        newUser["hq_level"] = get_input_class().level;

        return base.process_local_try_upgrade(json, requset_data, obj_data);
    }

}
