using UnityEngine;

/**
 * The class keeps the attack/view time UI elements of the game window for Attack/View mode.
 * Attached to **AttackTopPanel** game object
 */
public class AttackTopPanel : BaseGuiElement {

    /**
     * Caption of the remaining attack or view time.
     */
    public UILabel time_label;
    /**
     * Remaining attack or view time.
     */
    public UILabel time_value;

    public override void Start() {
        transform.localScale = Vector3.one;
    }

    public override void update_language() {
        if(Config.current_user.attack_time > 0) {
            time_label.text = LanguageManager.get_key("hud_attack_time");
        } else if(Config.current_user.view_time > 0) {
            time_label.text = LanguageManager.get_key("hud_view_time");
        }        
    }

    /**
     * Called every second on attack mode. Used to redraw the remaining attack or view time.
     */
    public void refresh() {
        // PvE and view-user sessions skip the redraw, so the labels keep whatever update_language
        // last set.
        if(Config.current_user.is_pve_user || Config.current_user.is_view_user) {
            return;
        }

        // Attack time wins over view time. When both are zero or below, nothing is rewritten and
        // the last shown value stays on screen.
        if(Config.current_user.attack_time > 0) {
            time_label.text = LanguageManager.get_key("hud_attack_time");
            time_value.text = StringHelper.seconds_to_time(Config.current_user.attack_time);
        } else if(Config.current_user.view_time > 0) {
            time_label.text = LanguageManager.get_key("hud_view_time");
            time_value.text = StringHelper.seconds_to_time(Config.current_user.view_time);
        }
    }
}
