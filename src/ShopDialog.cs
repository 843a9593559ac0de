/*
 * Runs the main shop menu, which sends the player to the building, decoration, relic, shield, gold
 * and premium account shops. Start binds each category button to its handler with a localized
 * caption, hides the shield, gold and relic buttons in demo mode and shows a badge with the amount
 * of new content per building department. Building handlers go through show_buildings_shop, which
 * packs the department's content and a title into a Hashtable for the building shop dialog.
 */
using System.Collections;
using UnityEngine;

public class ShopDialog : GenericBaseDialog<ShopDialog>
{
    public UIButtonMessage button_decoration;
    public UIButtonMessage button_defence;
    public UIButtonMessage button_premium;
    public UIButtonMessage button_resources;
    public UIButtonMessage button_shield;
    public UIButtonMessage button_army;
    public UIButtonMessage button_items;
    public UIButtonMessage button_premium_accounts;
    public UIButtonMessage close_btn;

    public UILabel title;

    public UILabel counter_resources;
    public UILabel counter_army;
    public UILabel counter_defence;
    public UILabel counter_decor;

    public GameObject counter_resources_container;
    public GameObject counter_army_container;
    public GameObject counter_defence_container;
    public GameObject counter_decor_container;

    public static string get_prefab_path() { return "Dialogs/ShopDialog"; }

    public override void Start()
    {
        base.Start();

        setup_button(close_btn, "close");

        setup_button(button_items, "on_relics_shop", LanguageManager.get_key("shop_dialog_relics"), "text");
        setup_button(button_decoration, "on_decor_shop", LanguageManager.get_key("shop_dialog_decorations"), "text");
        setup_button( button_defence , "on_defence_shop" , LanguageManager.get_key("shop_dialog_defence") , "text" );
        setup_button(button_resources, "on_resource_shop", LanguageManager.get_key("shop_dialog_resource"), "text");
        setup_button(button_premium, "on_premium_shop", LanguageManager.get_key("shop_dialog_premium"), "text");
        setup_button(button_shield, "on_shilds_shop", LanguageManager.get_key("shop_dialog_sheild"), "text");
        setup_button(button_army, "on_army_shop", LanguageManager.get_key("shop_dialog_army"), "text");
        setup_button(button_premium_accounts, "on_premium_accounts_shop", LanguageManager.get_key("shop_dialog_premium_accounts"), "text");
         
        title.text = LanguageManager.get_key("shop_dialog_title");

        // In demo mode the shield, premium and relics buttons are hidden; the other categories
        // stay available.
        if (Config.mode == WorldMap.GameplayMode.DEMO)
        {
            button_shield.gameObject.SetActive(false);
            button_premium.gameObject.SetActive(false);
            button_items.gameObject.SetActive(false);
        }
        update_new_content_counters();
    }

    /// <summary>
    /// Shows the badge with the number of new items when the count is above zero and hides it when
    /// the count is zero or negative.
    /// </summary>
    private void init_counter(UILabel label, GameObject container, string race, string department)
    {
        var new_content = LimitationManager.get_new_content_by_department(race, department);
        if (new_content > 0)
        {
            container.SetActive(true);
            label.text =  new_content.ToString();
        }
        else
        {
            container.SetActive(false);
        }
    }

    private void update_new_content_counters()
    {
        init_counter(counter_resources, counter_resources_container, Config.app_user.race, "resource");
        init_counter(counter_army, counter_army_container, Config.app_user.race, "army");
        init_counter(counter_defence, counter_defence_container, Config.app_user.race, "defence");
        // Decorations are shared across races, so their counter uses "common" like on_decor_shop
        // does, while the other departments use the player's race.
        init_counter(counter_decor, counter_decor_container, "common", "decor");
    }

    /// <summary>
    /// The building shop reads the item list from "content" and the header from "title".
    /// </summary>
    private void show_buildings_shop(string race, string department, string title)
    {
        var temp = new Hashtable();
        temp.Add("content", ObjectsList.get_department(race, department));
        temp.Add("title", title);
        BuildingShopDialog.show_dialog(temp);
    }

    void on_defence_shop()
    {
        show_buildings_shop(Config.app_user.race, "defence" , LanguageManager.get_key("shop_dialog_defence"));
    }

    void on_resource_shop()
    {
        show_buildings_shop(Config.app_user.race, "resource", LanguageManager.get_key("shop_dialog_resource"));
    }

    void on_army_shop()
    {
        show_buildings_shop(Config.app_user.race, "army" , LanguageManager.get_key("shop_dialog_army"));
    }

    
    /// <summary>
    /// Same data as show_buildings_shop, plus a "custom_item" prefab so decorations are drawn with
    /// their own item layout.
    /// </summary>
    void on_decor_shop()
    {
        var temp = new Hashtable();

        temp.Add("content", ObjectsList.get_department("common", "decor"));
        temp.Add("title", LanguageManager.get_key("shop_dialog_decorations"));
        temp.Add("custom_item", ResourcesManager.GetPrefab("UIItems/BuyDecorDialogItem") as GameObject);

        BuildingShopDialog.show_dialog(temp);

    }

    /// <summary>
    /// Relics come from the common "scrolls" department; no title is passed here, so the relics
    /// dialog sets its own.
    /// </summary>
    void on_relics_shop()
    {
        var temp = new Hashtable();

        temp.Add("content", ObjectsList.get_department("common", "scrolls"));

        RelicsShopDialog.show_dialog(temp);
    }
    void on_shilds_shop()
    {
        ShieldsShopDialog.show_dialog();
    }

    void on_premium_shop()
    {
        GoldsShopDialog.show_dialog();
    }

    void on_premium_accounts_shop()
    {
        PremiumShopDialog.show_dialog();
    }

    public override bool IsFullScreen
    {
        get { return true; }
    }

    

    
}
