/*
 * Serves as the base MonoBehaviour for GUI elements and dialogs. It caches its Transform and
 * GameObject, wires NGUI UIButtonMessage buttons to call a named method on this object, sets
 * button labels and icons found by child name, switches buttons on and off, and attaches tooltips.
 * Tooltip targets get message components that call on_over and on_out here, which show or hide the
 * shared Tooltip. width, height, Start and update_language are empty virtuals for subclasses to
 * override.
 */
using UnityEngine;
using System;

public class BaseGuiElement : MonoBehaviour {
  [HideInInspector] private GameObject _cachedGameObject;
  [HideInInspector] private Transform _cachedTransform;
  /// <summary>
  /// Looks up transform once and reuses it; a destroyed cache compares equal to null in Unity and
  /// is fetched again.
  /// </summary>
  public Transform cachedTransform {
    get {
      if (_cachedTransform == null)
        _cachedTransform = transform;
      return _cachedTransform;
    }
  }
  public GameObject cachedGameObject {
    get {
      if (_cachedGameObject == null)
        _cachedGameObject = gameObject;
      return _cachedGameObject;
    }
  }
  public virtual void Start() {

  }
  public virtual void update_language() {

  }
  /// <summary>
  /// A missing child or label is ignored, so a button without a text child keeps its current text.
  /// </summary>
  public void update_button_text(UIButtonMessage button, string label, string label_name = "text") {
    Transform text_child = button.transform.Find(label_name);
    if ((bool)text_child) {
      UILabel text_label = text_child.GetComponent<UILabel>();
      if ((bool)text_label) {
        text_label.text = label;
      }
    }
  }
  /// <summary>
  /// Expects children named Background and Icon; Find returns null for a missing one, and calling
  /// GetComponent on that null throws.
  /// </summary>
  public void setup_toggle_button(UIButtonMessage button, string function, out UISprite back, out UISprite icon) {
		setup_button(button, function);
		back = button.transform.Find("Background").GetComponent<UISprite>();
		icon = button.transform.Find("Icon").GetComponent<UISprite>();
	}
  public void setuo_button_icon(UIButtonMessage button, string icon, string icon_name = "icon") {
    Transform icon_child = button.transform.transform.Find(icon_name);
    if ((bool)icon_child) {
      UISprite icon_sprite = icon_child.GetComponent<UISprite>();
      icon_sprite.spriteName = icon;
      icon_sprite.MakePixelPerfect();
    }
  }
  /// <summary>
  /// The button's target is this GameObject, so its UIButtonMessage sends functionName to this
  /// object, which is how private handlers such as on_ok are reached. A null button is logged and
  /// skipped.
  /// </summary>
  public void setup_button(UIButtonMessage button, string function) {
    if (button == null) {
      Debug.Log("BaseGuiElement->button<-is=null.");
      return;
    }

    button.target = gameObject;
    button.functionName = function;
  }
  public void setup_button(UIButtonMessage button, string function, string label, string label_name = "text") {
    setup_button(button, function);
    Transform text_child = button.transform.Find(label_name);
    if ((bool)text_child) {
      UILabel text_label = text_child.GetComponent<UILabel>();
      if ((bool)text_label) {
        text_label.text = label;
      }
    }
  }
  /// <summary>
  /// Greys the background and disables both the message component and the collider, so the button
  /// neither responds nor receives clicks; enable_button undoes all three.
  /// </summary>
  public void disable_button(UIButtonMessage button, string bg_sprite = "Background") {
    button.enabled = false;
    UISprite bg = button.transform.Find(bg_sprite).GetComponent<UISprite>();
    if (bg != null) {
      bg.color = Color.grey;
    }
    button.collider.enabled = false;
  }
  public void enable_button(UIButtonMessage button, string bg_sprite = "Background") {
    button.enabled = true;
    UISprite bg = button.transform.Find(bg_sprite).GetComponent<UISprite>();
    if (bg != null) {
      bg.color = Color.white;
    }
    button.collider.enabled = true;
  }
  public TooltipTarget setup_tooltip(UIWidget widget, object content, TooltipType type = TooltipType.String, bool necessary = false) {
    return setup_tooltip(widget.gameObject, content, type, necessary);
  }
  // not created on mobiles unless necessary
  public TooltipTarget setup_tooltip(GameObject obj, object content, TooltipType type = TooltipType.String, bool necessary = false) {
    // on mobiles we will not use tooltips at all
    if (Config.is_mobile && !necessary)
      return null;

    // first - check if we have TooltipTarget on this object
    TooltipTarget target = obj.GetComponent<TooltipTarget>();

    // An existing target only gets new content; its tooltip type and any handlers added earlier
    // are kept.
    if (target) { // just set new value for content
      target.content = content;
    } else {
      // add TooltipTarget component 
      target = obj.AddComponent<TooltipTarget>();
      target.content = content;
      target.tooltip_type = type;

      // we need some events to manage tooltip visibility and position
      if (Config.is_mobile) {
        // On mobile a click shows the tooltip and no hide message is added; on desktop, mouse over
        // shows it and mouse out hides it.
        UIButtonMessage mess1 = obj.AddComponent<UIButtonMessage>();
        mess1.target = gameObject;
        mess1.functionName = "on_over";
        mess1.trigger = UIButtonMessage.Trigger.OnClick;
      } else {
        UIButtonMessage mess1 = obj.AddComponent<UIButtonMessage>();
        mess1.target = gameObject;
        mess1.functionName = "on_over";
        mess1.trigger = UIButtonMessage.Trigger.OnMouseOver;

        UIButtonMessage mess2 = obj.AddComponent<UIButtonMessage>();
        mess2.target = gameObject;
        mess2.functionName = "on_out";
        mess2.trigger = UIButtonMessage.Trigger.OnMouseOut;
      }

      // also we will add BoxCollider if it was not added before :)
      BoxCollider box_collider = obj.collider as BoxCollider;

      // A new collider is sized from the widget bounds of the object and its children, so hover
      // and clicks register over the visual.
      if (!box_collider) {
        box_collider = obj.AddComponent<BoxCollider>();
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(obj.transform);
        box_collider.center = bounds.center;
        box_collider.size = new Vector3(bounds.extents.x * 2f, bounds.extents.y, bounds.extents.z * 2f);
      }
    }

    return target;
  }

  /// <summary>
  /// sender is the object that received the TooltipTarget in setup_tooltip.
  /// </summary>
  private void on_over(GameObject sender) {
    TooltipTarget tt = sender.GetComponent<TooltipTarget>();
    Tooltip.show(tt);
  }
  private void on_out() {
    Tooltip.hide();
  }
  /// <summary>
  /// Both sizes return 0 here; subclasses override them to report a real size.
  /// </summary>
  public virtual float width {
    get {
      return 0f;
    }
  }
  public virtual float height {
    get {
      return 0f;
    }
  }
}
