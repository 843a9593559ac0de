/*
 * Shows an admin message: the dialog fills its title and body labels from the param table and
 * wires the close button to close.
 */
using System.Collections;
using UnityEngine;

public class AdminMessageViewDialog : GenericBaseDialog<AdminMessageViewDialog> {
  public UIButtonMessage close_btn;
  public UILabel title;
  public UILabel text;
  public UIScrollView view;

  public static string get_prefab_path() {
    return "Dialogs/AdminMessageViewDialog";
  }

  public override void init_dialog(Hashtable param) {
    title.text = param["title"].ToString();
    text.text = param["text"].ToString();
    setup_button(close_btn, "close");
  }
}
