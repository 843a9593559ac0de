/*
 * Tutorial step that hides the player panel, shows the quest panel, locks camera and field, and
 * points an arrow, a highlight and a hint dialog at the pvp branch quest. Clicking that quest
 * unsubscribes the handler, closes the hint and ends the step. If the quest is missing, the step
 * ends at once with an error log. end_task restores the panel, home GUI, locks, arrow and
 * highlight, then reports the step finished to TutorialManager.
 */
using UnityEngine;
using System.Collections;

public class Task6: TutorialTask {

    public Task6() { }

    public override void start() {
        Config.field.set_tool("none");
        TutorialManager.toggle_home_gui( false );
        Config.gui_manager.close_all_dialogs();

        Config.gui_manager.player_panel.gameObject.SetActive( false );
        Config.gui_manager.quest_panel.gameObject.SetActive( true );

        BranchQuestItem quest = Config.gui_manager.quest_panel.GetItemByBranchName( "pvp" );
        if( quest != null ) {
            quest.on_click += on_build_shokers_quest_clicked;
            Config.field.lock_cam();
            Config.field.lock_field();
            this.current_dialog = NotifyDialog.show_dialog( new Hashtable() { 
                {"man", true},
                {"text", LanguageManager.get_key("tutorial_task6_text1")},
                {"no_lock", true},
                {"animate", true},
                {"side", UIAnchor.Side.Bottom},
                {"mirror", true}
            } );

            TutorialArraowManager.show_arrow_for( quest.gameObject, 40, 0, 180 );
            TutorialManager.highlight_object( quest.gameObject, new Rect( 0, 0, 120, 120 ) );
        }else {
            Debug.LogError( "Branch quest not found PVP Branch" );
            // Ending here still undoes the player panel and home GUI changes made above, even
            // though no dialog or arrow was shown.
            end_task();
        }
    }

    void on_build_shokers_quest_clicked( GameObject sender ) {
        BranchQuestItem item = sender.GetComponent<BranchQuestItem>();
        item.on_click -= on_build_shokers_quest_clicked;
        this.current_dialog.close();
        // Cleared so end_task does not close the same dialog a second time.
        this.current_dialog = null;
        end_task();
    }

    void end_task() {
        Config.gui_manager.player_panel.gameObject.SetActive( true );
        TutorialManager.toggle_home_gui( true );
        if( this.current_dialog != null )
            this.current_dialog.close();
        
        Config.field.unlock_cam();
        Config.field.unlock_field();
        TutorialArraowManager.hide_arrow();
        TutorialManager.hide_hightlight();
        TutorialManager.end_single_task( this );
    }
}
