/*
 * Puts the shop, inventory and achievements buttons in one panel, each opening its own dialog, and
 * shows a badge with the count of new shop content. init_panel wires the buttons by handler name
 * and then fills in the localized captions, so it must run before the captions show any text.
 */
using System.Collections;
using UnityEngine;

public class BottomLeftShopPanel : BaseGuiPanel {

    /**
     * Open **ShopDialog** on btn touch.
     */
    public UIButtonMessage btn_shop;
    /**
     * Open **InventoryWnd** on btn touch.
     */
    public UIButtonMessage btn_inventory;

    public UIButtonMessage btn_achievments;
    /**
     * Container that holds new shop content count.
     */
    public GameObject new_content_container;
    /**
     * Contains new shop content count (new units and etc.).
     */
    public UILabel new_content_count;

    public UILabel label_shop;
    public UILabel label_inventory;

    /**
     * @see BaseGuiPanel.init_panel()
     */
    public override void init_panel() {
        // Handlers are passed by method name, so renaming on_shop, on_inventory or on_achievments
        // breaks its button.
        setup_button(btn_shop, "on_shop");
        setup_button(btn_inventory, "on_inventory");
        setup_button(btn_achievments, "on_achievments");

        update_language();
    }

    private void on_achievments() {
        QuestListDialog.show_dialog(null);
    }

    private void on_shop() {
        ShopDialog.show_dialog(null);
    }

    /// <summary>
    /// Opens the building shop with just the one named buildsite as its content and with back and
    /// close hidden, so the player can only buy that building; the two methods below do the same
    /// for other buildsites.
    /// </summary>
    private void on_tutorial_shop() {
        Hashtable data = new Hashtable();
        data.Add("content",new Baseclass[]{ObjectBase.class_baseclass_from_name("HumanGunTurretBuildsite")});
        data.Add("hide_back", true);
        data.Add("hide_close", true);
        data.Add("title", LanguageManager.get_key("shop_dialog_defence"));
        BuildingShopDialog.show_dialog(data);
    }

    private void on_tutorial_shop2() {
        Hashtable data = new Hashtable();
        data.Add("content", new Baseclass[] { ObjectBase.class_baseclass_from_name("HumanStorageBuildsite") });
        data.Add("hide_back", true);
        data.Add("hide_close", true);
        data.Add("title", LanguageManager.get_key("shop_dialog_resource"));
        BuildingShopDialog.show_dialog(data);
    }

    private void on_tutorial_shop3() {
        Hashtable data = new Hashtable();
        data.Add("content", new Baseclass[] { ObjectBase.class_baseclass_from_name("HumanBarraksBuildsite") });
        data.Add("hide_back", true);
        data.Add("hide_close", true);
        data.Add("title", LanguageManager.get_key("shop_dialog_army"));
        BuildingShopDialog.show_dialog(data);
    }

    /// <summary>
    /// Hides any open tooltip once the inventory window has been asked to open.
    /// </summary>
    public void on_inventory() {
        InventoryWnd.show_dialog(null);
        Tooltip.hide();
    }

    /**
     * Change new shop content count.
     * @param count New shop content count
     */
    public void setup_new_count(int count) {
        // A count of zero or less hides the badge, but the label text is still set to that count.
        new_content_container.SetActive(count > 0);
        new_content_count.text = count.ToString();
    }
    
    public override void update_language() {
        label_shop.text = LanguageManager.get_key("hud_btn_shop");
        label_inventory.text = LanguageManager.get_key("hud_btn_inventory");
        setup_tooltip(btn_achievments.gameObject, LanguageManager.get_key("tooltip_achievments"));
    }
}
