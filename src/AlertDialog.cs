/*
 * Builds a confirm or alert dialog from a Hashtable of options: title and text are required, while
 * optional keys add a cancel button, set custom button labels, store callbacks, or hide the OK and
 * close buttons. Pressing OK or Cancel runs the matching stored callback, if there is one, and
 * then closes the dialog.
 */
using System.Collections;
using UnityEngine;

public class AlertDialog : GenericBaseDialog<AlertDialog> {
  public UIButtonMessage ok_btn;
  public UIButtonMessage cancel_btn;
  public UIButtonMessage close_btn;

  public UILabel title;
  public UILabel text;
  private SimpleDelegate _on_ok = null;
  private SimpleDelegate _on_cancel = null;

  public static string get_prefab_path() {
    return "Dialogs/AlertDialog";
  }

  public override void Start() {
    base.Start();
    UIPanel panel = GetComponent<UIPanel>();
    panel.depth = 30;
    panel.fix_children_panels();
  }

  public override void init_dialog(Hashtable param) {
    // The OK label falls back to the localized "ok" key when no ok_label is given.
    setup_button(ok_btn, "on_ok", (!param.ContainsKey("ok_label")) ? LanguageManager.get_key("ok") : param["ok_label"].ToString(), "text");

    if (param.ContainsKey("cancel_label")) {
      setup_button(cancel_btn, "on_cancel", param["cancel_label"].ToString(), "text");
    } else {
      cancel_btn.gameObject.SetActive(false);
      // With no cancel button, the OK button moves to x 0 so it is centred where the pair would
      // have been.
      ok_btn.transform.localPosition = new Vector3(0f, -95f, 0f);
    }

    // The cast with as gives null for a value that is not a SimpleDelegate, and on_ok treats null
    // as having no callback.
    if (param.ContainsKey("on_ok"))
      _on_ok = param["on_ok"] as SimpleDelegate;
    if (param.ContainsKey("on_cancel"))
      _on_cancel = param["on_cancel"] as SimpleDelegate;
    title.text = param["title"].ToString();
    text.text = param["text"].ToString();
    if (param.ContainsKey("no_ok"))
      ok_btn.gameObject.SetActive(false);

    setup_button(close_btn, "close");
    if (param.ContainsKey("no_close"))
      close_btn.gameObject.SetActive(false);
  }

  private void on_ok() {
    if (_on_ok != null) {
        _on_ok.Invoke();
    }
    close();
  }

  private void on_cancel() {
    if (_on_cancel != null) {
        _on_cancel.Invoke();
    }
    close();
  }
  
  public override bool animate {
    get { return true; }
  }

  public override void play_open_sound() {
    SoundManager.Instance.play("gui/warning");
  }
}
