/*
 * Reacts to the mobile purchase callback for monitored packs. It records the server time in
 * PlayerPrefs and starts a coroutine that waits SECONDS_IN_MINUTE seconds. After the wait it
 * queues a server start command with the chosen offer key. When that command's callback runs, the
 * events dialog opens and the stored time is cleared. init resumes a pending wait and shortens it
 * by the time already elapsed. _yield_started and _started allow one wait and one start per
 * object, and a nonzero user counter blocks starting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopMonitorAction : ActionManagerBase
{
    string _offer_key;
    bool _yield_started = false;
    bool _started = false;
    const string PREFS_KEY_PURCHASE_FAILED_TIME = "shop_monitor_failed_purchase_time";

    string _counter_name;

    public ShopMonitorAction() { }

    public override void init(Hashtable action_data, Hashtable config)
    {
        base.init(action_data, config);

        _counter_name = RtsHash.get_string(config, "user_counter_name", string.Empty);

        if (Config.is_mobile)
            IAPManager.Instance.onPurchaseCompleted += on_purchase_failed;

        if (can_start && failed_purchase_time > 0 && !_yield_started)
        {
            // For example, a stored time of 1000, a delay of 60 and a current time of 1030 give a
            // 30-second wait. Any time past 1060 clamps the wait to 0.
            int time_to_wait = Mathf.Max(0, failed_purchase_time + delay_after_failed_purchase - Config.scene.server_time);
            CoroutineManager.Instance.StartCoroutine(yield_and_check(time_to_wait));
        }
    }

    public override bool action_active
    {
        get { return time_left > 0; }
    }

    public override int time_left
    {
        get { return Config.app_user.get_counter<int>(_counter_name, 0) - Config.scene.server_time; }
    }

    public override bool visible
    {
        get { return action_active; }
    }

    public void disable_event()
    {
        Config.request_queue.add_queued_command("stop_shop_monitor_action");
    }

    bool is_last_pack_action()
    {
        string last_pack_key = MonetizationManager.Instance.get_last_requested_item();
        // action_packs decides which last requested items trigger the monitor, while packs decides
        // which offer is sent.
        List<string> packs = new List<string>((string[])_config["action_packs"]);
        return packs.Contains(last_pack_key);
    }

    void on_purchase_failed(bool error)
    {
        // Ignored while offline, or when the last requested item is not one of action_packs.
        if (!is_last_pack_action() || !Config.is_connected)
            return;

        // Only a false argument starts the wait. The time is stored first, so init can resume the
        // wait after a restart.
        if (!error && can_start && !_yield_started)
        {
            failed_purchase_time = Config.scene.server_time;
            CoroutineManager.Instance.StartCoroutine(yield_and_check(delay_after_failed_purchase));
        }
    }

    /// <summary>
    /// A nonzero counter means an end time is already set for this user.
    /// </summary>
    bool can_start { get { return !_started && Config.app_user.get_counter<int>(_counter_name, 0) == 0; } }

    IEnumerator yield_and_check(int seconds_to_wait)
    {
        _yield_started = true;
        yield return new WaitForSeconds(seconds_to_wait);

        // Rechecked after the wait, since _started or the counter may have changed meanwhile.
        if (can_start)
        {
            _started = true;
            _offer_key = MonetizationManager.Instance.get_last_requested_item();
            List<string> packs = new List<string>((string[])_config["packs"]);
            // If the last requested item is not in packs, the last entry of packs is offered
            // instead.
            if (!packs.Contains(_offer_key))
                _offer_key = packs[packs.Count - 1];
            Config.request_queue.add_queued_command("start_shop_monitor_action", new Hashtable() { { "offer_key", _offer_key } }, on_action_started);
        }
    }

    void on_action_started()
    {
        if (time_left > 0)
            show_offer();

        // Clearing the stored time stops init from scheduling the wait again.
        if (PlayerPrefs.HasKey(PREFS_KEY_PURCHASE_FAILED_TIME))
            PlayerPrefs.DeleteKey(PREFS_KEY_PURCHASE_FAILED_TIME);
    }

    void show_offer()
    {
        if (TutorialManager.tutorial_active || !visible || Config.mode != StageMode.MODE_BUILDER)
            return;

        var data = new Hashtable();
        data.Add("action_name", "Shop Monitor");
        data.Add("product_key", _offer_key);
        data.Add("product_bonus_key", bonus_key);
        StatisticsManager.track_action_showed(data);

        data = new Hashtable();
        data.Add("selected_action_id", id);
        GenericBaseDialog<EventsDialog>.show_dialog_and_close(data);
    }

    string bonus_key { get { return _config["bonus_key"] as string; } }
    int delay_after_failed_purchase { get { return SharedConfig.SECONDS_IN_MINUTE; } }
    /// <summary>
    /// Reads 0 when no time is stored, which init treats as nothing pending.
    /// </summary>
    int failed_purchase_time { get { return !PlayerPrefs.HasKey(PREFS_KEY_PURCHASE_FAILED_TIME) ? 0 : PlayerPrefs.GetInt(PREFS_KEY_PURCHASE_FAILED_TIME); } set { PlayerPrefs.SetInt(PREFS_KEY_PURCHASE_FAILED_TIME, value); } }
}
