/*
 * Lets the user enter an account restore key. Start sets the texts and clears both the input and
 * its label. on_restore queues a "use_restore_key" command with the entered text and leaves the
 * dialog open.
 */
using System.Collections;
using UnityEngine;

public class RestoreAccountDialog : GenericBaseDialog<RestoreAccountDialog>{
    public UIButtonMessage close_btn;
    public UIButtonMessage save_btn;

    public UILabel title;
    public UILabel warning;
    public UILabel input_label;
    public UIInput input;
    
    public static string get_prefab_path(){
        return "Dialogs/RestoreAccountDialog";
    }

    public override void Start(){
        setup_button(close_btn, "close");
        setup_button(save_btn, "on_restore", LanguageManager.get_key("account_restore_dialog_submit"), "text");

        title.text = LanguageManager.get_key("account_restore_dialog_title");
        warning.text = LanguageManager.get_key("account_restore_dialog_text");

        input_label.text = string.Empty;
        input.value = string.Empty;
    }

    public void on_restore(GameObject sender){
        string key = input.value;
        // Empty input sends nothing. The value is not trimmed, so a key made only of spaces is
        // still sent.
        if (!string.IsNullOrEmpty(key)){
            Config.request_queue.add_queued_command("use_restore_key", new Hashtable(){{"key", key}});
        }
    }
}
