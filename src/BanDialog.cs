/*
 * Shows a ban notice with a countdown: init_dialog stores the ban end in server time, and Update
 * shows the time left each frame. Once server time reaches the end, the dialog closes and the
 * scene logs in again.
 */
using System.Collections;
using UnityEngine;

public class BanDialog : GenericBaseDialog<BanDialog> {
  public UILabel title;
  public UILabel text;
  public UILabel timer;
  private double _total_time;

  public static string get_prefab_path() {
    return "Dialogs/BanDialog";
  }

  public override void Start() {
    base.Start();
    UIPanel panel = GetComponent<UIPanel>();
    panel.depth = 30;
    panel.fix_children_panels();
  }

  public override void init_dialog(Hashtable param) {
    // The param time must parse as a number; float.Parse throws otherwise.
    _total_time = float.Parse(param["time"].ToString());
    title.text = LanguageManager.get_key("ban_dialog_title");
    text.text = LanguageManager.get_key("ban_dialog_text");
  }

  void Update() {
    if (_total_time > Config.scene.server_time)
      timer.text = StringHelper.seconds_to_time((float)(_total_time - Config.scene.server_time), 4);
    else
      on_ok();
  }

  private void on_ok() {
    close();
    Config.scene.relogin();
  }

  public override bool animate {
    get { return true; }
  }
}
