/*
 * Serves as the singleton GUI manager base. In Awake it sets the NGUI root's target height from
 * screen DPI and tunes touch thresholds; in Update it tracks the UI-to-screen scale and calls
 * on_resolution_changed whenever the screen size changes.
 */
using UnityEngine;

public class BaseGuiManager<T> : MonoSingleton<T> where T:MonoBehaviour {
  public UICamera ui_camera;
  public UIRoot ui_root;
  public float current_scale;
  private int _old_screen_width;
  private int _old_screen_height;
  public virtual void Awake() {
    // -1 never matches a real screen size, so the first Update always fires on_resolution_changed.
    _old_screen_width = -1;
    _old_screen_height = -1;
    scale_on_dpi();
  }

  private void scale_on_dpi() {
    int max_height = Screen.height;
    float current_dpi = Screen.dpi;

    if (current_dpi == 0) {
      current_dpi = DisplayMetricsAndroid.DensityDPI;
      if (current_dpi == 0)
        current_dpi = (Screen.width <= 1280) ? 250 : 300;
    }

    // For example, a 1920-pixel-tall screen at 320 dpi gets ceil(1920 / 1.7) = 1130, which is then
    // kept even and raised to at least 600.
    if (current_dpi > 250)
      max_height = Mathf.CeilToInt(Screen.height / 1.7f);

    // screen height must be even
    if (max_height % 2 == 1)
      max_height++;

    if (max_height < 600)
      max_height = 600;

    if (ui_camera != null) {
      if (current_dpi == 0)
        current_dpi = 300;

      // Thresholds scale with dpi; 250 dpi, for example, gives a drag threshold of 200 and a click
      // threshold of 80.
      var drag_threshold = current_dpi * 0.8f;
      var click_threshold = current_dpi * 0.32f;
      ui_camera.touchClickThreshold = click_threshold;
      ui_camera.touchDragThreshold = drag_threshold;
    }

    ui_root.scalingStyle = UIRoot.Scaling.FixedSizeOnMobiles;
    ui_root.manualHeight = max_height;
  }
  public virtual void Start() {
  }

  public virtual void Update() {
    current_scale = (float) ui_root.activeHeight / (float) Screen.height;
    check_resulution_change();
  }

  private void check_resulution_change() {
    if (_old_screen_width != Screen.width || _old_screen_height != Screen.height) {
      _old_screen_width  = Screen.width;
      _old_screen_height = Screen.height;
      on_resolution_changed();
    }
  }

  protected virtual void on_resolution_changed() {
  }
}
