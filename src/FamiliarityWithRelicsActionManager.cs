/*
 * Reuses the pyramid action's structure for a one-time scroll discount. The action stays active
 * until the global end time for users at or above the required HQ level, and it closes once the
 * boolean counter under user_counter_name is set. refresh shows a custom dialog at most once per
 * object, and only when the discounted scroll might fit in the inventory. After a matching
 * buy_scroll completes, the counters in the response are edited to mark the discount as used.
 */
using System.Collections;

public class FamiliarityWithRelicsActionManager : TreasurePyramidActionManager
{
    public FamiliarityWithRelicsActionManager()
    {
    }

    public override bool action_active
    {
        get
        {
            // Replaces the pyramid rule entirely, so no registration delay or per-user end time
            // applies here.
            return _end_time > Config.scene.server_time &&
                    (int)Config.app_user.hq_level >= (int)_config["required_hq_level"] &&
                    !is_action_already_used;
        }
    }

    bool is_action_already_used
    {
        get { return Config.app_user.get_counter<bool>(user_counter_name, false); }
    }

    public override int time_left
    {
        get { return _end_time - Config.scene.server_time; }
    }

    bool dialog_shown = false;

    public override void refresh()
    {
        if (should_show_dialog)
        {
            if (player_may_have_inventory_slots)
                show_dialog();

            // Marked as shown even when the slot check blocks the dialog, so later refreshes on
            // this object do not retry.
            dialog_shown = true;
        }
    }

    bool should_show_dialog
    {
        get { return !TutorialManager.tutorial_active && Config.mode == StageMode.MODE_BUILDER && action_active && !dialog_shown; }
    }

    bool player_may_have_inventory_slots
    {
        get
        {
            bool may_have_slots = true;
            int scroll_id = (int)_config["discounted_item_id"];
            if (!ItemsManager.CanAddScroll(scroll_id, 1))
                may_have_slots = SharedConfig.inventory_slots.ContainsKey("inventory_" + Config.app_user.inventory_size);

            return may_have_slots;
        }
    }

    protected override void show_dialog()
    {
        var data = new Hashtable();
        data.Add("item_id", (int)_config["discounted_item_id"]);
        data.Add("title", LanguageManager.get_key(_config["name"] as string));
        data.Add("description", LanguageManager.get_key(_config["desc"] as string));
        data.Add("take_btn_label", LanguageManager.get_key("take"));
        data.Add("event_id", id);
        GenericBaseDialog<FamiliarityWithRelicsActionDialog>.show_dialog(data);
    }

    public override bool can_process_command(Hashtable json, RequestData data)
    {
        if (action_active && data.command == "buy_scroll")
        {
            var item = ObjectsList.get_by_id((int)data.data["item_id"]);
            int scroll_id = (int)_config["discounted_item_id"];
            // Compares the item's class_id, not the request's item_id, with the discounted id.
            return scroll_id == item.class_id;
        }

        return false;
    }

    public override void process_action_completed(Hashtable json, RequestData data)
    {
        if (data.command == "buy_scroll")
        {
            var item = ObjectsList.get_by_id((int)data.data["item_id"]);
            var scroll_id = (int)_config["discounted_item_id"];
            if (scroll_id == item.class_id)
            {
                // The counters arrive as a JSON string inside json["user"]. They are parsed,
                // updated and serialized back, so later handling of this response sees the
                // discount as used.
                var user = json["user"] as Hashtable;
                var counters = MiniJsonExtensions.hashtableFromJson(user["counters"] as string);
                counters[user_counter_name] = true;
                user["counters"] = MiniJsonExtensions.toJson(counters);
            }
        }
    }
}
