using UnityEngine;

/**
 * The class of Buy Building context menu panel.
 * Attached to **BuyBuildingMenu** game object
 */
public class BuyBuildingMenu : ObjectGuiElement{

    /**
     * Clicking on this btn initiates buying building process.
     */
    public UIButtonMessage accept;
    public UIButtonMessage cancel;
    public override void Start () {
        setup_button(accept, "on_accept");
        setup_button(cancel, "on_cancel");
    }

    void on_cancel() {
        Config.field.set_tool("none");
    }

    void on_accept() {
        (Config.field.tool as NBuyTool).on_accept();
    }

    public void disable_cancel_btn() {
        // Disabling the message component stops clicks, and the sprite swaps only change the look.
        cancel.enabled = false;
        UISprite sprite = cancel.transform.Find("bg").GetComponent<UISprite>();
        if(sprite) {
            sprite.spriteName = "button_hud_disabled";
        }
        UISprite icon = cancel.transform.Find("icon").GetComponent<UISprite>();
        if(icon) {
            icon.spriteName = "object_menu_cancel_disabled";
        }
    }
}
