/*
 * Holds the buttons that end or revert the deployment of defence units. Ending clears the field
 * tool, saves the defence and switches back to builder mode; reverting asks first and then queues
 * a "revert_defence" command to the server.
 */
using System.Collections;
using UnityEngine;

public class DeployRightPanel : BaseGuiElement {

    public UIButtonMessage end_deploy;
    public UIButtonMessage revert_deploy;

    

    public override void Start() {
        setup_button(end_deploy, "on_end_deploy", LanguageManager.get_key("hud_btn_end_deploy"));
        setup_button(revert_deploy, "on_revert_deploy", LanguageManager.get_key("hud_btn_revert_deploy"));
    }
    /// <summary>
    /// The end button is hidden when it is pressed, so it is shown again each time the panel is
    /// enabled.
    /// </summary>
    public void OnEnable() {
        end_deploy.gameObject.SetActive(true);
    }
    private void on_end_deploy() {
        // The tool is cleared before the defence is saved and the mode changes.
        end_deploy.gameObject.SetActive(false);
        Config.field.set_tool("none");
        DefenceUnitsManager.save_defence();
        Config.mode = StageMode.MODE_BUILDER;
    }
    
    public override void update_language() {
        update_button_text(end_deploy, LanguageManager.get_key("hud_btn_end_deploy"));
        update_button_text(revert_deploy, LanguageManager.get_key("hud_btn_revert_deploy"));
    }

    private void on_revert_deploy() { 
        // The free camp space is checked first, so a full camp gives that error even when there is
        // a defence to revert.
        if(UnitsCapacityManager.no_capacity_left) {
            Config.gui_manager.spawn_error_text(LanguageManager.get_key("not_enough_size_in_camp"));
            return;
        }
        
        if(DefenceUnitsManager.defence_count == 0) {
            Config.gui_manager.spawn_error_text(LanguageManager.get_key("error_no_units_in_defence"));    
        } else {
            Hashtable data = new Hashtable();
            data.Add("title", LanguageManager.get_key("revert_all_confirm_title"));
            data.Add("text", LanguageManager.get_key("revert_all_confirm_text"));
            data.Add("on_ok", new SimpleDelegate(on_revert_confirm));

            AlertDialog.show_dialog(data);
        }
    }

    private void on_revert_confirm() {
        // The command sends the current defence string and passes null for both trailing
        // arguments.
        Config.request_queue.add_queued_command("revert_defence", new Hashtable(){ { "defence_units", DefenceUnitsManager.defence_string } }, null, null); 
    }
}
