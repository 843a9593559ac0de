/*
 * Shows a targeted gold pack for the worker action with its price and gold amount, and buys it
 * through the monetization manager. Real-money spending is logged when that pack's purchase
 * completes. on_init reads the pack key first, because refresh and on_click use it, and subscribes
 * afterwards. is_inited lets OnDestroy unsubscribe only after a subscription.
 */
using System.Collections;
using UnityEngine;

public class WorkerEventItem : EventDialogBaseUI
{
    public UILabel buy_gold_label;
    public UIButtonMessage buy_gold_bt;
    string targeted_pack;
    public UISprite currency_icon;
    bool is_inited = false;

    public override void on_init()
    {
        targeted_pack = _data["targeted_pack"].ToString();
        Hashtable pack_data = SharedConfig.goods[targeted_pack] as Hashtable;
        Hashtable cost = Config.reward_manager.get_drop("create", pack_data["reward"] as RewardData, 1f);
        setup_button(buy_gold_bt, "on_click", cost["gold"].ToString(), "text");
        // The currency icon stays blank on mobile, or when the pack defines none.
        currency_icon.spriteName = pack_data.ContainsKey("currency_icon") && !Config.is_mobile ? pack_data["currency_icon"].ToString() : string.Empty;
        refresh();

        time_left_label.text = LanguageManager.get_key(_data["label_above_timer"].ToString());
        Singleton<MonetizationManager>.Instance.on_purchase_completed += on_purchase_complete;
        is_inited = true;
    }

    void on_click()
    {
        Singleton<MonetizationManager>.Instance.buy_good(targeted_pack, event_id);
    }

    void on_purchase_complete(string key)
    {
        // Completions for other goods are ignored, and the handler stays subscribed until destroy.
        if (key == targeted_pack)
        {
            Hashtable pack_data = SharedConfig.goods[key] as Hashtable;
            // The price is parsed from its string form to record the real money spent.
            float worker_price = float.Parse(pack_data["price"].ToString());
            Hashtable track_data = new Hashtable();
            track_data.Add("action_name", "Worker Action");
            track_data.Add("real_spent", worker_price);
            StatisticsManager.track_action_used(track_data);
        }
    }

    public void OnDestroy()
    {
        if (is_inited)
        {
            Singleton<MonetizationManager>.Instance.on_purchase_completed -= on_purchase_complete;
        }
    }

    public override void refresh()
    {
        Hashtable pack_data = SharedConfig.goods[targeted_pack] as Hashtable;
        buy_gold_label.text = socialapi.DORDAVIOSocApi.get_purchache_cost_text(pack_data);
    }
}
