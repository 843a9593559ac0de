/*
 * Tutorial step that clears TutorialManager.tutorial_active, locks camera and field, and shows the
 * bottom-right panel with the log, tournament and daily quest buttons hidden. The attack button is
 * rewired to the on_pve3_attack action while an arrow, a highlight and a hint point at it. The
 * step then watches every dialog opening and waits for an AttackDialog. When one opens, end_task
 * restores the button's on_attack action, closes the hint, unlocks and ends the step, and the
 * three hidden buttons come back.
 */
using UnityEngine;
using System.Collections;

public class Task7: TutorialTask {
    private AttackDialog attack_dialog;
    public Task7() { }

    public override void start() {
        TutorialManager.tutorial_active = false;
        Config.field.lock_cam();
        Config.field.lock_field();
        Config.gui_manager.close_all_dialogs();
        TutorialManager.toggle_home_gui( false );

        Config.gui_manager.bottom_right_panel.gameObject.SetActive( true );
        Config.gui_manager.bottom_right_panel.btn_log.gameObject.SetActive( false );
        Config.gui_manager.bottom_right_panel.btn_tournament.gameObject.SetActive( false );
        Config.gui_manager.bottom_right_panel.btn_daily_quests.gameObject.SetActive( false );

        this.current_dialog = NotifyDialog.show_dialog( new Hashtable() {
            {"text", LanguageManager.get_key("tutorial_task7_text1")},
            {"man", true},
            {"no_lock", true},
            {"side", UIAnchor.Side.Bottom},
            {"animate", true}
        } );

        // The action name decides what the button triggers; end_task switches it back to
        // on_attack.
        Config.gui_manager.bottom_right_panel.setup_button( Config.gui_manager.bottom_right_panel.btn_attack, "on_pve3_attack" );
        TutorialArraowManager.show_arrow_for( Config.gui_manager.bottom_right_panel.btn_attack.gameObject, 0, 100, 270 );
        TutorialManager.highlight_object( Config.gui_manager.bottom_right_panel.btn_attack.gameObject, new Rect( 0, 0, 250, 250 ) );
        Config.gui_manager.on_dialog_open += on_open_attack_dialog;
        Config.field.set_tool( "none" );
    }

    void on_open_attack_dialog( BaseDialog dlg ) {
        // Any other dialog opening is ignored, and the handler stays subscribed.
        if( dlg is AttackDialog ) {
            end_task();
            Config.gui_manager.on_dialog_open-=on_open_attack_dialog;
            Config.gui_manager.bottom_right_panel.btn_log.gameObject.SetActive( true );
            Config.gui_manager.bottom_right_panel.btn_tournament.gameObject.SetActive( true );
            // Daily quests is restored through show() rather than SetActive, unlike the other two
            // buttons.
            Config.gui_manager.bottom_right_panel.btn_daily_quests.show();
        }
    }

    void end_task() {
        if( current_dialog != null ) {
            current_dialog.close();
        }
        Config.gui_manager.bottom_right_panel.setup_button( Config.gui_manager.bottom_right_panel.btn_attack, "on_attack" );
        Config.field.unlock_cam();
        Config.field.unlock_field();
        TutorialManager.hide_hightlight();
        TutorialManager.toggle_home_gui( true );
        TutorialManager.end_single_task( this );
    }
}
