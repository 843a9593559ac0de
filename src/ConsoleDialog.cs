/*
 * Debug console dialog that shows the latest entries of `RtsConsole.log` and a close button, which
 * is hidden when the init parameters contain "no_close".
 */
using System;
using System.Collections;

using UnityEngine;

public class ConsoleDialog : GenericBaseDialog<ConsoleDialog>
{
    public UIButtonMessage close_btn;
    public UILabel title;
    public UILabel text;

    public static string get_prefab_path()
    {
        return "Dialogs/ConsoleDialog";
    }

    public override void show() {}
    public override void Start() {}
    public override void init_dialog(Hashtable param)
    {
        title.text = "Console";
        string s = string.Empty;
        // Only the last 100 lines are joined: with 250 entries, `i` runs from 150 to 249.
        for (int i=Mathf.Max(0, RtsConsole.log.Count-100);i<RtsConsole.log.Count;i++)
        s = s + RtsConsole.log[i] + "\n";
        text.text = s;
        setup_button(close_btn, "close");
        if (param != null && param.ContainsKey("no_close"))
          close_btn.gameObject.SetActive(false);
    }
}
