/*
 * Lets players edit a clan help message. The input starts with the saved message; sending saves
 * the new text, invokes the callback passed to init_dialog, then closes the dialog.
 */
using System.Collections;
using UnityEngine;

public class ClanHelpInputDialog : GenericBaseDialog<ClanHelpInputDialog>
{
    public UIButtonMessage close_btn;
    public UIButtonMessage send_btn;
    public UIButtonMessage cancel_btn;
    public UILabel title;
    public UIInput input;

    bool _first = false;
    SimpleDelegate _callback;

    public static string get_prefab_path()
    {
        return "Dialogs/ClanHelpInputDialog";
    }

    public override void Start()
    {
        setup_button(close_btn, "close");
        setup_button(cancel_btn, "close",
            LanguageManager.get_key("clan_help_dialog_cancel"), "text");
        setup_button(send_btn, "send",
            LanguageManager.get_key("clan_help_dialog_send"), "text");

        title.text = LanguageManager.get_key("clan_help_dialog_title");

        input.label.text = SettingsManager.clan_help_msg;
        input.value = SettingsManager.clan_help_msg;
        input.isSelected = true;
    }

    public override void init_dialog(Hashtable param)
    {
        // The param table has to carry a SimpleDelegate under "callback", because send invokes it
        // without a check.
        _callback = param["callback"] as SimpleDelegate;
    }

    public void send()
    {
        // The text is saved before the callback runs, so any code in the callback that reads
        // SettingsManager.clan_help_msg sees the new text.
        SettingsManager.clan_help_msg = input.value;
        _callback.Invoke();
        close();
    }

    public override bool animate
    {
        get
        {
            return true;
        }
    }
}
