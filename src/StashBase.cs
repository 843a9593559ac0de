/*
 * A hidden building that holds an output amount for the player to collect. Each tick turns
 * output/capacity into a progress fraction and shows a collect icon while output is positive and
 * any delay set after a full storage has passed. Using the tool on a stash that holds output
 * queues a "pick" command; process_local_pick then clamps the amount to the player's free money
 * room, awards it, and lowers output by what was taken.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StashBase : BuildingBase
{
    private GameObject _collect_icon;

    public float loot_save
    {
        get { return base_class.get_param<float>("_loot_save"); }
    }

    public override bool is_hidden()
    {
        return true;
    }

    protected override void play_select_sound()
    {
        SoundManager.Instance.play("tainik", object_transform.position);
    }

    private void show_icon()
    {
        if (_collect_icon == null)
            _collect_icon = Config.gui_manager.add_collect_for_object(this);
        _collect_icon.SetActive(true);
    }
    
    private void hide_icon()
    {
        if (_collect_icon)
            _collect_icon.SetActive(false);
    }
    
    /// <summary>
    /// Holds a Time.time value; the collect icon stays hidden until that time passes, and it is
    /// pushed forward when money storage is full.
    /// </summary>
    private float hidden_time = 0;
    
    protected override void tick()
    {
        base.tick();

        // For example, output 30 with capacity 120 gives 0.25, clamped to the 0..1 range.
        progress = Mathf.Clamp((float)(int)output / (float)base_class.capacity, 0, 1);
            
        if ((int)output > 0 && hidden_time < Time.time)
        {
            show_icon();
        }
        else
        {
            hide_icon();
        }
        update_prefab(progress);
    }

    protected virtual void update_prefab(float percents, bool play_animation = false)
    {
        
    }

    public override bool execute_tool()
    {
        if ((int)output > 0)
        {
            pick();
            return true;
        }
        return base.execute_tool();
    }

    public void pick(bool select_after = true)
    {
        // The command is only queued for the player user; otherwise pick does nothing.
        if (Config.is_player_user())
            Config.request_queue.add_queued_command("pick", new Hashtable{{"object_id", id}, {"select", select_after}});
    }
        
    public override Hashtable process_local_pick(Hashtable json, RequestData request_data)
    {
        Hashtable result = to_json_data();
        int old_output = (int)result["output"];
        // Free room is computed in long so the subtraction cannot overflow int; for example,
        // output 500, max_money 1000 and money 800 give 200.
        int money = Mathf.Min(old_output, (int)((long)Config.app_user.max_money - (long)Config.app_user.money));
        if (money < old_output)
        {
            Config.gui_manager.spawn_error_text(LanguageManager.get_key("storages_is_full"));
            // When not all output fits, the icon is held back for EXTRACTOR_SHOW_ICON_DELAY.
            hidden_time = Time.time + Config.EXTRACTOR_SHOW_ICON_DELAY;

            // On a partial pick that asked to select, the base tool action also runs.
            if(request_data.data.ContainsKey("select") && (bool)request_data.data["select"])
                base.execute_tool();
        }
        // The select flag is removed once it has been read, so it does not stay in the request
        // data.
        if(request_data.data.ContainsKey("select"))
            request_data.data.Remove("select");

        // With no room at all, the request is skipped and no result is returned.
        if (money == 0)
        {
            request_data.skip();
            hide_icon();
            return null;
        }
        Hashtable extra = Config.reward_manager.process_reward("pick", base_class.costs, json, money);
        Config.gui_manager.spawn_float_text_world("+" + extra["money"], object_transform.position,
            new Color(1, 0.4f, 1, 1), 20);
        SoundManager.Instance.play("extractor_sbor", object_transform.position);
            
        // Output keeps whatever did not fit into the player's money.
        result["output"] = old_output - money;
        update_prefab(0, true);
        return result;
    }
    
}
