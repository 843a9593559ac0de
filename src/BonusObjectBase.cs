/*
 * Represents a collectable bonus object placed like a building. set_bonus_data stores its key and
 * amount. execute_tool opens a menu with a collect button. pick queues the server command and
 * shows the gained amount in the money or gold colour.
 */
using System.Collections;
using UnityEngine;

public class BonusObjectBase : BuildingBase
{
    private string _bonus_key;
    private bool _is_gold;

    public BonusObjectBase() : base() { }

    public override bool execute_tool()
    {
        _current_menu = Config.gui_manager.show_menu_for_object(this);
        _current_menu.add_collect_bonus_button(_is_gold);
        play_select_sound();

        return true;
    }

    public void set_bonus_data(string key, RewardData reward)
    {
		_bonus_key = key;
		// A money drop takes precedence over gold; if the drop has neither, output and _is_gold
		// stay unchanged.
		var drop = Config.reward_manager.get_drop("pick", reward, 1f);
        if(drop.ContainsKey("money"))
        {
            output = (int)drop["money"];
        }
        else if(drop.ContainsKey("gold"))
        {
            output = (int)drop["gold"];
            _is_gold = true;
        }
    }

    public void pick()
    {
        Config.request_queue.add_queued_command("pick_daily_bonus", new Hashtable { { "key", _bonus_key } });

        // Gold bonuses show their amount in the gold colour and money bonuses in the money colour.
        if (_is_gold)
        {
            Config.gui_manager.spawn_float_text_world("+" + output, object_transform.position, Config.c_gold, 20);
        }
        else
        {
            Config.gui_manager.spawn_float_text_world("+" + output, object_transform.position, Config.c_money, 20);
        }
    }

    /// <summary>
    /// Left empty, so base.on_prefab_loaded is not called.
    /// </summary>
    public override void on_prefab_loaded()
    {

    }

    public override int object_mask(int caster_player)
    {
        // Returns 0 for every caster player.
        return 0;
    }

    protected override void play_select_sound()
    {
        MonoSingleton<SoundManager>.Instance.play("select_military_building", object_transform.position, false);
    }

    public override void play_death_sound()
    {
        MonoSingleton<SoundManager>.Instance.play("destroy_bonus", object_transform.position, false);
    }

    public override bool is_bonus
    {
        get
        {
            return true;
        }
    }

    public override Vector3 shadow_size
    {
        get
        {
            return BuildingShadowManager.NONE;
        }
    }
}
