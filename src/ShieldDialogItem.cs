/*
 * Shop card for one shield. init takes a key-to-Hashtable entry and reads the name, description,
 * icon and cooldown end time. The gold cost and shield duration come from the reward manager's
 * "create" drop. Every frame, update_cooldown locks the card with a recovery timer while server
 * time is before the cooldown end. Buying goes through BuyDialog to on_buy_callback, which checks
 * gold, sends an urgent "buy_shield" and starts the cooldown locally from SharedConfig.
 */
using UnityEngine;
using System.Collections;

public class ShieldDialogItem : ShopDialogItem
{
    string _key;
    int _cost;
    string _name;
    string _description;
    string _shop_icon;

    int cooldown_end_time = 0;

    public override void init(object data)
    {
        _key = ((DictionaryEntry)data).Key.ToString();
        
        Hashtable shield = ((DictionaryEntry)data).Value as Hashtable;
        title.text = LanguageManager.get_key(shield["name"].ToString());

        RewardData data_reward = shield["reward"] as RewardData;

        Hashtable costs = Config.reward_manager.get_drop("create", data_reward);
        
        icon_money.gameObject.SetActive(false);
        icon_gold.gameObject.SetActive(true);
        
        // The drop's gold value is negated, so a drop of -120 gold shows a cost of 120.
        _cost = -(int)costs["gold"];
        _description = LanguageManager.get_key(shield["description"].ToString());
        _name = LanguageManager.get_key(shield["name"].ToString());

        cost.text = _cost.ToString();
        timer.text = StringHelper.seconds_to_time((int)costs["shield_time"], 4, false) + ".";
        
        setup_button(info, "on_info");

        lock_text.text = string.Empty;


        _shop_icon = shield["shop_icon"].ToString();
        icon_installer.SetupIcon(_shop_icon, Config.gui_manager.bonus_atlas);
        icon_installer.PixelPrefect();

        cooldown_end_time = int.Parse(shield["cooldown_end_time"].ToString());

        // Called directly so the lock state is correct before the first frame.
        Update();
    }

    void update_cooldown()
    {
        // While cooling down, the collider is off so the card cannot be clicked. on_info then runs
        // every frame and the recovery timer overwrites its description text.
        if (cooldown_end_time - Config.scene.server_time > 0)
        {
            gameObject.collider.enabled = false;
            on_info();
            lock_text.text = LanguageManager.get_key("buy_shield_recovery",
                StringHelper.seconds_to_time(cooldown_end_time - Config.scene.server_time, 4, false));
        } 
        else if (gameObject.collider.enabled==false)
        {
            // Runs only once after the cooldown ends, because the branch requires the collider to
            // still be disabled, so hide_info is not repeated every frame.
            gameObject.collider.enabled = true;
            hide_info();
        }
    }

    public void Update()
    {
        update_cooldown();
    }
    
    protected override void on_info()
    {
        base.on_info();
        lock_text.text = _description;
    }

    protected override void hide_info()
    {
        base.hide_info();
        lock_text.text = string.Empty;
    }
    protected override void buy()
    {
        GenericBaseDialog<BuyDialog>.show_dialog(new Hashtable()
        {
            { "description", _description},
            { "title", _name},
            { "callback", new SimpleDelegate(on_buy_callback)},
            { "cost", _cost},
            { "icon", _shop_icon},
            { "atlas", Config.gui_manager.bonus_atlas}
        });
    }
    
   
    void on_buy_callback()
    {
        if (_cost > (int)Config.app_user.gold)
        {
            GenericBaseDialog<NoGoldDialog>.show_dialog(null);
            return;
        }

        Config.request_queue.add_urgent_command("buy_shield", new Hashtable()
        {
            {"key",_key}
        }, null);

        var shield_table = SharedConfig.shields[_key] as Hashtable;

        // The cooldown starts locally without waiting for a server reply, since the command has no
        // callback.
        cooldown_end_time = Config.scene.server_time + (int)shield_table["cooldown"];
    }
}
