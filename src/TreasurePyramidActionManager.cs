/*
 * Runs a per-user discount window for a pack scroll. The window opens delay_before_activation
 * seconds after registration and ends at an end time held in a user counter. The action also hooks
 * the buy_scroll request flow. The output hooks add the configured buy_action when the discounted
 * item is bought, and the completion hooks decide which pack purchases reset the counter in the
 * response. refresh, also run from on_start, queues an active time update when needed and shows
 * the events dialog once, tracked by a settings flag.
 */
using System.Collections;
using UnityEngine;

public class TreasurePyramidActionManager : ActionManagerBase
{
	public TreasurePyramidActionManager()
	{
	}

	public override bool action_active
	{
        get
        {
            // A missing counter reads int.MaxValue, so until the counter is set the window stays
            // open indefinitely after the delay.
            return base.action_active &&
                    Config.scene.server_time - Config.app_user.register_time > (int)_config["delay_before_activation"] &&
                    user_action_end_time > Config.scene.server_time;
        }
	}

    public override int time_left { get { return user_action_end_time - Config.scene.server_time; } }

    /// <summary>
    /// Matches the request's item_id directly, while the completion hooks compare the item's
    /// class_id.
    /// </summary>
    public override Hashtable process_action_output(Hashtable json, RequestData data)
    {
        var ret = new Hashtable();

        if (data.command == "buy_scroll")
        {
            int item_id = (int)data.data["item_id"];
            int discounted_item_id = (int)_config["discounted_item_id"];
            if (discounted_item_id == item_id)
                ret["buy_action"] = _config["buy_action"] as string;
        }

        return ret;
    }

    public override void process_action_completed(Hashtable json, RequestData data)
    {
        if (data.command == "buy_scroll")
        {
            var item = ObjectsList.get_by_id((int)data.data["item_id"]);
            var scroll_id = (int)_config["discounted_item_id"];
            // Only items with the _is_pack param count. While the action runs, only the discounted
            // scroll counts, but once it is inactive any pack does.
            if (item.get_param<bool>("_is_pack", false))
            {
                if (!action_active || scroll_id == item.class_id)
                {
                    var post = new Hashtable();
                    post.Add("action_name", "Treasure Pyramid");
                    post.Add("gold_spent", item.cost_gold);
                    StatisticsManager.track_action_used(post);

                    var user = json["user"] as Hashtable;
                    var counters = MiniJsonExtensions.hashtableFromJson(user["counters"] as string);
                    // An end time of 0 lies in the past, so action_active reads false whenever
                    // this counter value is read.
                    counters[user_counter_name] = 0;
                    user["counters"] = MiniJsonExtensions.toJson(counters);
                }
            }
        }
    }

    public override bool can_process_command(Hashtable json, RequestData data)
    {
        if (data.command == "buy_scroll")
        {
            var item = ObjectsList.get_by_id((int)data.data["item_id"]);
            var scroll_id = (int)_config["discounted_item_id"];
            return item.get_param<bool>("_is_pack", false) && (!action_active || scroll_id == item.class_id);
        }

        return false;
    }

    public override bool can_process_action_output(Hashtable json, RequestData data)
    {
        // Guarded by ContainsKey, whereas the other hooks cast data.data["item_id"] directly.
        if (data.command == "buy_scroll" && data.data.ContainsKey("item_id"))
        {
            int item_id = (int)data.data["item_id"];
            int discounted_item_id = (int)_config["discounted_item_id"];
            return discounted_item_id == item_id;
        }

        return false;
    }

    int user_action_end_time
    {
        get { return Config.app_user.get_counter<int>(user_counter_name, int.MaxValue); }
    }

	public override void on_start()
	{
        refresh();
    }

    public override void refresh()
    {
        if (should_update_active_time)
            Config.request_queue.add_queued_command("update_treasure_pyramid_active_time");

        if (should_show_dialog)
            show_dialog();
    }

    bool should_update_active_time
    {
        get
        {
            // With the counter unset, time_left is near int.MaxValue and exceeds active_time, so
            // the first refresh after the delay asks the server to set the end time. A pending
            // identical command blocks another.
            return action_active &&
                    time_left > (int)_config["active_time"] && !(Config.request_queue.get_command_count("update_treasure_pyramid_active_time") > 0);
        }
    }

    protected string settings_dialog_string { get { return _config["settings_dialog_string"] as string; } }

    bool should_show_dialog
    {
        get
        {
            return !TutorialManager.tutorial_active &&
                    Config.mode == StageMode.MODE_BUILDER &&
                    action_active &&
                    SettingsManager.read_int(settings_dialog_string, 0) == 0;
        }
    }

    protected virtual void show_dialog()
    {
        var data = new Hashtable();
        data.Add("selected_action_id", _config["id"]);
        GenericBaseDialog<EventsDialog>.show_dialog_and_close(data);
        // Writing 1 keeps should_show_dialog false afterwards, including for subclasses that reuse
        // settings_dialog_string.
        SettingsManager.write_int(settings_dialog_string, 1);

        data = new Hashtable();
        data.Add("action_name", "Treasure Pyramid");
        StatisticsManager.track_action_showed(data);
    }
}
