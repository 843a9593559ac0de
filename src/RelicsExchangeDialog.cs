/*
 * Confirms a relic exchange. It reads the relic baseclass from param and gets the gold cost from
 * the "exchange" drop of its costs. Normally the ok button shows that cost. With "hide_spice_icon"
 * present, the button shows an upgrade label and the spice icon is hidden. When the cost is shown,
 * bonus_gold is set to the negative cost and the GUI is refreshed; close sets it back to zero.
 */
using System.Collections;
using UnityEngine;

public class RelicsExchangeDialog : GenericBaseDialog<RelicsExchangeDialog>
{
    public UIButtonMessage ok_btn;
    public UIButtonMessage icon_bt;
    

    public UILabel title;
    public UILabel description_label;
    public UILabel info_label;
    public UILabel ok_label;
    public IconInstaller icon_installer;
    public UISprite spice_icon;
    
    private Baseclass relic_bc;

    public static string get_prefab_path() {
        return "Dialogs/RelicsExchangeDialog";
    }

    public override void init_dialog(Hashtable param) {
        if (param == null) {
            return;
        }
        
        // Only the presence of the key matters, not its value.
        bool hide_spice_icon = param.Contains("hide_spice_icon");
        relic_bc = param["relic_bc"] as Baseclass;
        Hashtable drop = Config.reward_manager.get_drop("exchange", relic_bc.costs, 1f);
        // The drop must contain a "gold" entry holding a boxed int.
        int gold = (int)drop["gold"];
        string cost_str = !hide_spice_icon ? gold.ToString() : LanguageManager.get_key("upgrade_button_label");
        setup_button(ok_btn, "on_ok", cost_str, "text");
        setup_tooltip(icon_installer.gameObject, relic_bc, TooltipType.ScrollDescription, true);
        
        string icon = relic_bc.shop_icon;

        icon_installer.IconPivot = UIWidget.Pivot.Center;
        icon_installer.IconScale = new Vector2(180, 180);
        icon_installer.depth = 3;
        icon_installer.SetupIcon(icon, null);
        
        // The title, description and info_label entries are required; a missing one makes ToString
        // fail on null.
        title.text = param["title"].ToString();
        description_label.text = param["description"].ToString();
        info_label.text = param["info_label"].ToString();
        ok_label.text = cost_str;
        if (hide_spice_icon) {
            spice_icon.enabled = false;
        } else {
            // For example, a cost of 50 sets bonus_gold to -50 until close resets it to 0.
            Config.app_user.bonus_gold = (long)-gold;
            Config.gui_manager.refresh_gui();
        }
    }
      
    void on_ok() {
        close();
    }
    
    public override void close() {
        base.close();
        Config.app_user.bonus_gold = 0L;
        Config.gui_manager.refresh_gui();
    }
}
