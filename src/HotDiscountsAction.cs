/*
 * Runs a chain of targeted pack offers driven by client purchases. The purchase callback
 * registered in init decides whether to queue a server start command with the next bonus and offer
 * keys. When that command's callback runs, on_action_started flags the event, opens the events
 * dialog and logs statistics, and tick then watches for expiry. The end time, current offer key
 * and bonus key are all read from user counters. Purchases count only while the gold shop is open,
 * or while the events dialog shows this event's item.
 */
using System.Collections;

public class HotDiscountsAction : ActionManagerBase
{
    string _purchased_item_key;
    string _offer_key;
    string _bonus_key;
    bool event_started = false;
    string _counter_name;

    public HotDiscountsAction()
    {
    }

    public override void init(Hashtable action_data, Hashtable config)
    {
        base.init(action_data, config);

        // From here on, purchases reach client_purchase_completed through the monetization
        // singleton's event.
        MonetizationManager.Instance.on_purchase_completed += new OnPurchaseComplete(client_purchase_completed);

        _counter_name = RtsHash.get_string(config, "user_counter_name", string.Empty);
    }

    public override bool action_active
    {
        get { return time_left > 0; }
    }

    public override int time_left
    {
        // The counter holds an absolute end time. With no counter it reads 0, so time_left is
        // negative and the action is inactive.
        get { return Config.app_user.get_counter<int>(_counter_name, 0) - Config.scene.server_time; }
    }

    public override bool visible
    {
        get { return action_active; }
    }

    public string get_offer_key()
    {
        return Config.app_user.get_counter<string>("hot_discounts_offer_key");
    }

    public string get_bonus_key()
    {
        return Config.app_user.get_counter<string>("hot_discounts_bonus_key");
    }

    public void disable_event()
    {
        Config.request_queue.add_queued_command("stop_hot_discounts_action");
    }

    public override void tick()
    {
        // Unlike the base, expiry is watched only after on_action_started. The flag clears at
        // expiry, so the GUI refresh fires once per start.
        if (!event_started)
            return;

        if (time_left <= 0)
        {
            Config.gui_manager.refresh_gui();
            event_started = false;
        }
    }

    void client_purchase_completed(string key)
    {
        _purchased_item_key = key;
        EventsDialog dialog;
        if (!Config.gui_manager.is_dialog_opened<GoldsShopDialog>())
        {
            dialog = Config.gui_manager.get_opened_dialog<EventsDialog>() as EventsDialog;
            if (dialog == null || !(dialog.get_current_item is HotDiscountsEventItem))
                return;
        }

        // First step: buying a targeted pack while no bonus key is stored and the shown flag is
        // unset starts the chain with first_bonus_key.
        if (is_targeted_pack && !already_shown && string.IsNullOrEmpty(get_bonus_key()))
        {
            SettingsManager.write_bool("hot_discounts_shown", true);
            _bonus_key = _config["first_bonus_key"].ToString();
            _offer_key = next_targeted_pack_key;
            Config.request_queue.add_queued_command("start_hot_discounts_action", new Hashtable() { { "bonus_key", _bonus_key }, { "offer_key", _offer_key } },
                                                        on_action_started);
        }
        else if (get_offer_key() == _purchased_item_key)
        {
            // Later steps: buying the currently offered pack moves on to the bonus that
            // next_targeted_bonus maps from the current bonus key.
            var bonus_keys = _config["next_targeted_bonus"] as Hashtable;
            _bonus_key = RtsHash.get_string(bonus_keys, get_bonus_key(), string.Empty);
            _offer_key = next_targeted_pack_key;

            // An unmapped bonus key or an empty next pack ends the chain with nothing queued.
            if (string.IsNullOrEmpty(_bonus_key) || string.IsNullOrEmpty(_offer_key))
                return;

            Config.request_queue.add_queued_command("start_hot_discounts_action", new Hashtable() { { "bonus_key", _bonus_key }, { "offer_key", _offer_key } },
                                                     on_action_started);
        }
    }

    void on_action_started()
    {
        // Nothing is shown or logged unless the end time counter lies in the future when the
        // command's callback runs.
        if (time_left > 0)
        {
            event_started = true;
            show_offer();
            Hashtable data = new Hashtable();
            data.Add("action_name", "Hot Discounts");
            data.Add("product_key", _offer_key);
            data.Add("product_bonus_key", _bonus_key);
            StatisticsManager.track_action_showed(data);
        }
    }

    void show_offer()
    {
        // The offer is skipped during either tutorial or while the action is invisible, which here
        // means inactive.
        if (TutorialManager.tutorial_active ||
            TutorialManager.first_tutorial_started || !visible)
            return;

        var data = new Hashtable();
        data.Add("selected_action_id", id);
        GenericBaseDialog<EventsDialog>.show_dialog_and_close(data);
    }

    bool already_shown { get { return SettingsManager.read_bool("hot_discounts_shown", false); } }

    bool is_targeted_pack
    {
        get
        {
            var packs = _config["targeted_packs"] as string[];
            foreach (var offer in packs)
                if (_purchased_item_key == offer)
                    return true;

            return false;
        }
    }

    string next_targeted_pack_key
    {
        get
        {
            string pack_key = string.Empty;
            // _bonus_key must be set before this is read. When it equals first_bonus_key, the
            // purchased pack itself becomes the offer.
            if (_bonus_key == _config["first_bonus_key"] as string)
                pack_key = _purchased_item_key;
            else
            {
                var keys = _config["next_targeted_pack"] as string[];
                int key_index = 0;
                // Finds the current offer in next_targeted_pack and returns the key after it. The
                // search stops at index Length - 2, so an unmatched offer yields the last key. For
                // example, with keys [a,b,c,d], offer b gives c, and offer x stops at index 2 and
                // gives d.
                while (key_index < keys.Length - 2 && keys[key_index] != _offer_key)
                    ++key_index;
                pack_key = keys[key_index + 1];
            }
            return pack_key;
        }
    }
}
