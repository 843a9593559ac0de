/*
 * Top HUD bar that shows free workers, shield time and premium time, each with a buy button that
 * opens the matching shop dialog. Start wires the buttons and sets the localized captions and
 * tooltips through update_language. refresh rewrites the three values from the current user,
 * WorkerManager and the premium account manager.
 */
using UnityEngine;
using System.Collections;
using System;

public class TopPanel : BaseGuiElement
{
    public UILabel workers;
    public UILabel shield;
    public UILabel premium_value;

    public UILabel workers_label;
    public UILabel shield_label;
    public UILabel premium_label;

    public UIButtonMessage buy_worker;
    public UIButtonMessage buy_shield;
    public UIButtonMessage buy_premium;

    public Transform worker_anhor;
    public Transform shiled_anhor;
    public Transform premium_anhor;

    private int premium_time_left=0;
    public override void Start()
    {
        base.Start();
        // Forces unit scale on the panel before the buttons and texts are set up.
        transform.localScale = Vector3.one;
        setup_button(buy_worker, "show_buy_worker");
        setup_button(buy_shield, "show_buy_shield");
        setup_button(buy_premium, "show_buy_premium");
        update_language();
    }

    void on_buy_complite()
    {
        // Queues a sync command after a purchase, with null for its three other arguments.
        Config.request_queue.add_queued_command("sync", null, null, null);
    }

    void shield_toggle(bool status)
    {
        // The user's flag is changed locally to 1 or 0 before the command is queued, so the local
        // value changes before any reply.
        Config.app_user.disable_shield = status ? 1 : 0;
        Config.request_queue.add_queued_command("set_disable_shield", new Hashtable{{"disable_shield",Config.app_user.disable_shield}});
    }

    void show_buy_worker()
    {
        // At the worker limit an error text is shown and the shop is not opened.
        if (!WorkerManager.can_buy_worker)
        {
            Config.gui_manager.spawn_error_text(LanguageManager.get_key("max_workres"));
            return;
        }
        GenericBaseDialog<GoldsShopDialog>.show_dialog( new Hashtable{{"offset",1f}}) ;
    }

    void show_buy_premium()
    {
        GenericBaseDialog<PremiumShopDialog>.show_dialog();
    }

    void show_buy_shield()
    {
        GenericBaseDialog<ShieldsShopDialog>.show_dialog();
    }

    void on_tutorial_shop4()
    {
        // Tutorial variant of the gold shop with back and close hidden. Its custom items are the
        // worker entry and the tutorial gold pack taken from shared goods.
        GenericBaseDialog<GoldsShopDialog>.show_dialog(new Hashtable{
            {"hide_back",true},
            {"hide_close",true},
            {"custom_items",new Hashtable{{"worker",true},{"tutorial_gold",new Hashtable{{"tutorial_gold_pack",SharedConfig.goods["tutorial_gold_pack"]}}}}}
        });
    }

    public void refresh()
    {
        if (Config.app_user.shield_time > 0)
        {
            // Same seconds_to_time arguments as the premium timer below, so both timers are
            // formatted alike.
            shield.text = StringHelper.seconds_to_time(Config.app_user.shield_time,2,false);
        }
        else
            shield.text = LanguageManager.get_key("user_no_shield");

        premium_time_left = PremiumAccountManager.Instance.premium_seconds_left();
        if(premium_time_left>0)
        {
            premium_value.text = StringHelper.seconds_to_time(premium_time_left,2,false);
        }
        else
            premium_value.text = LanguageManager.get_key("user_no_premium");
            
        // Shows free workers over the total; a maximum of 5 with 2 in work gives "3/5".
        workers.text = string.Format("{0}/{1}", (Config.app_user.max_workers - WorkerManager.InWorkCount), Config.app_user.max_workers);
    }

    public override void update_language()
    {
        workers_label.text = LanguageManager.get_key("user_workers");
        shield_label.text = LanguageManager.get_key("user_shield");
        premium_label.text = LanguageManager.get_key("user_premium");

        setup_tooltip(workers, LanguageManager.get_key("tooltip_workers"), TooltipType.String, true);
        setup_tooltip(shield, LanguageManager.get_key("tooltip_shields"), TooltipType.String, true);
        setup_tooltip(premium_value, LanguageManager.get_key("tooltip_premium"), TooltipType.String, true);

        setup_tooltip(buy_worker.gameObject, LanguageManager.get_key("tooltip_workers_buy"), TooltipType.String, false);
        setup_tooltip(buy_shield.gameObject, LanguageManager.get_key("tooltip_shields_buy"), TooltipType.String, false);
        setup_tooltip(buy_premium.gameObject, LanguageManager.get_key("tooltip_premium_buy"), TooltipType.String, false);

        // Only the no-shield text is re-localized here; a running shield keeps its timer text
        // until the next refresh.
        if (Config.app_user.shield_time <= 0)
            shield.text = LanguageManager.get_key("user_no_shield");
    }

    bool is4s()
    {
        // True only for a screen 960 pixels wide at 326 dpi.
        return Screen.width == 960 && Screen.dpi == 326;
    }
}
