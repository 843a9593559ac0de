/*
 * Tutorial step that guides the player to upgrade the camp building. start locks the camera and
 * limits the move tool's selection to the first cached camp object. It then pans to that camp and
 * shows a hint with an arrow. Selecting the camp locks the field, shows a centred hint, hides the
 * menu's info and deploy buttons and points at upgrade. The first BuildingInfoDialog opened after
 * that ends the step, unlocking camera and field.
 */
using UnityEngine;
using System.Collections;

public class UpgradeCampTask: TutorialTask {

    public UpgradeCampTask() { }

    public override void start() {
        Config.gui_manager.close_all_dialogs();
        TutorialManager.toggle_home_gui( false );
        ObjectBase camp_obj = FieldCacheManager.get_from_cache( FieldCacheManager.TAG_CACHE, "camp" )[0];
        Config.field.lock_cam();
        Config.field.set_tool( "none" );
        NMoveTool tool = Config.field.tool as NMoveTool;
        tool.lock_selection( camp_obj );
        tool.on_select += on_select_camp;
        Vector3 point = camp_obj.object_transform.position;
        // The camera target keeps the camp's x and z but uses a fixed height of 0.45.
        point.y = 0.45f;
        Config.field_camera.animate_move_as_sequence( point, 2 );
        this.current_dialog = NotifyDialog.show_dialog( new Hashtable() { 
            {"text", LanguageManager.get_key("tutorial_upgrade_camp_text")},
            {"man", true},
            {"animate", true},
            {"no_lock", true},
            {"side", UIAnchor.Side.Bottom}
        } );
        TutorialArraowManager.show_arrow_for( camp_obj, 0, 30, -90 );
    }

    void on_select_camp( ObjectBase obj ) {
        // Selecting anything other than a camp leaves the handler attached, so the step keeps
        // waiting.
        if( obj != null && obj.base_class.tag == "camp" ) {
            NMoveTool tool = Config.field.tool as NMoveTool;
            tool.on_select -= on_select_camp;
            Config.field.lock_field();
            Config.field.lock_cam();
            if( this.current_dialog != null ) {
                this.current_dialog.close();
            }
            this.current_dialog = NotifyDialog.show_dialog( new Hashtable() { 
                {"text", LanguageManager.get_key("tutorial_upgrade_camp_text")},
                {"man", true},
                {"animate", false},
                {"no_lock", true},
                {"side", UIAnchor.Side.Center}
            } );
            ObjectMenu menu = ( obj as BuildingBase ).get_menu();
            menu.info_btn.gameObject.SetActive( false );
            menu.deploy_btn.gameObject.SetActive( false );
            menu.refresh(false);
            TutorialArraowManager.show_arrow_for( menu.upgrade_btn.gameObject, 0, 50, -90 );
            // Subscribed only after the camp is selected, so dialogs opened earlier cannot end the
            // step.
            Config.gui_manager.on_dialog_open += on_upgrade_dialog_opened;
        }
    }

    void on_upgrade_dialog_opened( BaseDialog dlg ) {
        if( dlg is BuildingInfoDialog ){
            Config.gui_manager.on_dialog_open -= on_upgrade_dialog_opened;
            // end_task does not hide the arrow, so it is hidden here.
            TutorialArraowManager.hide_arrow();
            end_task();
        }
    }

    void end_task() {
        Config.field.unlock_cam();
        Config.field.unlock_field();
        TutorialManager.toggle_home_gui( true );
        TutorialManager.end_single_task( this );
    }
}
