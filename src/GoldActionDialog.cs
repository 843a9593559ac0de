/*
 * Asks the player to confirm a gold action: init_dialog fills the title and text, shows the gold
 * amount on the button and stores optional ok and cancel callbacks. Each button runs its callback,
 * if one was given, and then closes the dialog.
 */
using UnityEngine;
using System.Collections;

public class GoldActionDialog : GenericBaseDialog<GoldActionDialog> {

    public UILabel              title;
    public UILabel              text;
    public UIButtonMessage      button;
    public UIButtonMessage      close_btn;

    private SimpleDelegate      on_ok;
    private SimpleDelegate      on_cancel;

	public static string get_prefab_path() {
		return "Dialogs/GoldActionDialog";
	}

    public override void init_dialog(Hashtable param) {
        title.text = (string)param["title"];
        text.text = (string)param["text"];
        setup_button(close_btn, "on_cancel_click");
        // The string form of "gold" becomes the button text; either callback may be left out.
        setup_button(button, "on_ok_click", param["gold"].ToString(), "text");
        on_ok = !param.ContainsKey("on_ok") ? null : param["on_ok"] as SimpleDelegate;
        on_cancel = !param.ContainsKey("on_cancel") ? null : param["on_cancel"] as SimpleDelegate;
    }

    void on_ok_click() {
        if (on_ok != null) {
            on_ok();
        }
        close();
    }

    void on_cancel_click() {
        if (on_cancel != null) {
            on_cancel();
        }
        close();
    }
}
