/*
 * Presents three premium account offers from the shared premium config. Each offer has a full
 * price, a discounted action price, a discount ribbon and an icon. Init fills the parallel keys,
 * _names, _icons and costs arrays for indices 0 to 2, and each buy_N handler passes its index to
 * on_buy. on_buy stores the chosen key and opens a buy dialog. The dialog's callback queues an
 * urgent buy_premium_account command for that key, so key must already be set when it fires.
 */
using System.Collections;
using UnityEngine;

public class PremiumProposalEventItem : EventDialogBaseUI
{
    private Hashtable event_data;

    public UIButtonMessage[] buy_btns;
    public UILabel hint;

    public IconInstaller[] item_icons;
    public UILabel[] buy_btn_discounts;
    public UILabel[] buttons_title;
    public UILabel[] full_prices;
    private int[] costs;

    public UILabel main_ribbon;
    public UIAtlas atlas;

    override public void Init(Hashtable data)
    {
        costs = new int[3];

        base.Init(data);
        main_ribbon.text = LanguageManager.get_key("mega_action_ribbon");

        event_data = SharedConfig.premium_accounts;
        keys = data["premium_names"] as string[];
        string[] temp = data["ribbon_label"] as string[];

        // Exactly three entries are read, so premium_names and ribbon_label each need at least
        // three items.
        for (int i = 0; i < 3; i++)
        {
            _names[i] = (event_data[keys[i]] as Hashtable)["name"].ToString();
            buttons_title[i].text = LanguageManager.get_key(_names[i]);
            Hashtable cost = Config.reward_manager.get_drop("create", (event_data[keys[i]] as Hashtable)["reward"] as RewardData, 1f);
            // The create drop holds gold as a negative cost, hence the negation: gold -500 shows
            // as 500.
            full_prices[i].text = (int.Parse(cost["gold"].ToString()) * -1).ToString();
            // The action drop gives the discounted price that is charged through the buy dialog.
            cost = Config.reward_manager.get_drop("action", (event_data[keys[i]] as Hashtable)["reward"] as RewardData, 1f);
            costs[i] = int.Parse(cost["gold"].ToString()) * -1;
            _names[i] = (event_data[keys[i]] as Hashtable)["name"].ToString();
            _icons[i] = (event_data[keys[i]] as Hashtable)["shop_icon"].ToString();
            buy_btn_discounts[i].text = temp[i] + "%";
            item_icons[i].SetupIcon(_icons[i], atlas);
            item_icons[i].depth = 4;
            item_icons[i].IconScale = new Vector2(170, 170);
            // The message names buy_1 to buy_3 must match the handler methods below.
            setup_button(buy_btns[i], "buy_" + (i+1).ToString(), costs[i].ToString(), "text");
        }

        hint.text = LanguageManager.get_key(data["hint"] as string);
    }

    private string[] _names = new string[3];
    private string[] _icons = new string[3];
    private string[] keys = new string[3];
    /// <summary>
    /// Set by on_buy and read later by on_buy_callback. A second on_buy before the callback fires
    /// replaces it.
    /// </summary>
    string key;

    protected void buy_1()
    {
        on_buy(0);
    }
    protected void buy_2()
    {
        on_buy(1);
    }
    protected void buy_3()
    {
        on_buy(2);
    }
    protected void on_buy(int _button_number)
    {
        key = keys[_button_number];

        Hashtable buy_dialog_data = new Hashtable();
        buy_dialog_data.Add("description", LanguageManager.get_key("premium_description"));
        buy_dialog_data.Add("title", LanguageManager.get_key(_names[_button_number]));
        buy_dialog_data.Add("callback", new SimpleDelegate(on_buy_callback));
        buy_dialog_data.Add("cost", costs[_button_number]);
        buy_dialog_data.Add("icon", _icons[_button_number]);
        buy_dialog_data.Add("atlas", Config.gui_manager.bonus_atlas);
        BuyDialog.show_dialog(buy_dialog_data);
    }

    void on_buy_callback()
    {
        Config.request_queue.add_urgent_command("buy_premium_account", new Hashtable { 
                            { "key", key },
                            { "action_key", "action" }
            });
    }
}
