/*
 * Lays out items in a horizontal carousel around a fractional position, in item units. Drags,
 * buttons and scroll calls set a target position. Update eases the shown position toward that
 * target, and each change of position repositions, scales, fades and layers every item.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
[RequireComponent(typeof(UIPanel))]
public class UICarouselView : BaseGuiElement {
  public int item_width = 128;
  public float scale_rate = 1;
  public Vector3 margin = Vector3.zero;
  public float alpha_rate = 1;
  public int visible_count = 1;

  public bool reposition = false;
  public UIButtonMessage btn_left;
  public UIButtonMessage btn_right;
  public float temp_anim = 0;

  /// <summary>
  /// Created in the constructor, so the list exists before Awake and before items are added.
  /// </summary>
  List<UICarouselItem> _items;
  int _cur_item = 0;
  /// <summary>
  /// The position currently shown (integer part is the current item); the field below holds the
  /// target that Update eases toward.
  /// </summary>
  float _animation = 0;
  float _next_animation = 0;
  UIPanel _panel;

  public UICarouselView() {
    _items = new List<UICarouselItem>();
  }

  public virtual void Awake() {
    _panel = GetComponent<UIPanel>();
    // Each assigned button is passed to setup_button with the name of its handler below.
    if(btn_left != null) {
      setup_button(btn_left, "on_left");
    }
    if(btn_right != null) {
      setup_button(btn_right, "on_right");
    }
  }

  /// <summary>
  /// The list must not be empty, since the index is used directly.
  /// </summary>
  public UICarouselItem current_item() {
    return _items[_cur_item];
  }

  public void add_item(GameObject item) {
    UICarouselItem carousel_item = item.GetComponent<UICarouselItem>();
    if(carousel_item == null) {
      Debug.LogWarning("Item has no UICarouselItem component", item);
      return; 
    }
    add_item(carousel_item);
  }

  public void add_item(UICarouselItem item) {
    _items.Add(item);
    // Setting the position to itself runs the layout again with the new item count.
    anim_value = anim_value; 
  }

  public void on_scroll(float delta) {
    // Pixels become item units. A 64-pixel drag with item_width 128 moves half an item.
    _next_animation = _animation + delta/item_width;
    anim_value = _next_animation;
  }

  public void on_end_scroll() {
    // Rounds to a whole item so Update settles on one item after a drag.
    _next_animation = Mathf.Round(_next_animation);
  }

  public void scroll_left(int count = 1, bool animate = true) {
    scroll(-count, animate);
  }

  public void scroll_right(int count = 1, bool animate = true) {
    scroll(count, animate);
  }

  public void scroll(int count = 1, bool animate = true) {
    // The target stays within the first and last item index, and nothing changes if clamping
    // leaves it the same.
    var clamped_next_scroll = Mathf.Clamp(_next_animation + count, 0f, _items.Count-1f);
    if(clamped_next_scroll != _next_animation) {
      _next_animation = Mathf.Clamp(_next_animation + count, 0f, _items.Count-1f);
      if (!animate) {
        anim_value = _next_animation;
      }
    }
  }

  public virtual void Update() {
      if (_next_animation != anim_value) {
        // Each frame covers a quarter of the remaining distance, then snaps once within 0.01 so
        // the easing ends.
        anim_value = Mathf.Lerp(anim_value, _next_animation, 0.25f);
        if (Mathf.Abs(anim_value - _next_animation) < 0.01f) {
            anim_value = _next_animation;
        }
      }
  }

  float anim_value {
    get { return _animation; }
    set {
      Vector3 width_vec = new Vector3(item_width+margin.x, 0,0);
      Vector3 margin_vec = new Vector3(0,margin.y,0);
      // Clamping keeps the position within the item indices, so the list accesses below stay in
      // range for a non-empty list.
      value = Mathf.Clamp(value, 0, _items.Count-1f);
      _animation = value;
      int f_cur_item = Mathf.FloorToInt(value);
      int n_cur_item = f_cur_item+1;
      _cur_item = f_cur_item;

      // Items visible_count below and visible_count+1 above the floor index fade as the position
      // moves. At value 2.25 with visible_count 1, item 1 gets alpha 0.75 and item 4 gets 0.25.
      int neg_i = f_cur_item-visible_count;
      if(neg_i >= 0) {
        int offset = neg_i - f_cur_item;
        int offset_abs = Mathf.Abs(offset);
        _items[neg_i].alpha = 1-value+f_cur_item;
        _items[neg_i].cachedTransform.localScale = Vector3.one * Mathf.Pow(scale_rate, offset_abs);
        _items[neg_i].cachedTransform.localPosition = width_vec * offset
                                                    + margin_vec * offset_abs;
        // Edge items sit behind every fully visible item.
        _items[neg_i].depth = _panel.depth-visible_count-1;
      }

      int pos_i = n_cur_item+visible_count;
      if(pos_i < _items.Count) {
        int offset = (pos_i-1) - f_cur_item;
        int offset_abs = Mathf.Abs(offset);
        _items[pos_i].alpha = value-f_cur_item;
        _items[pos_i].cachedTransform.localScale = Vector3.one * Mathf.Pow(scale_rate, offset_abs);
        _items[pos_i].cachedTransform.localPosition = width_vec * offset
                                                    + margin_vec * offset_abs;
        _items[pos_i].depth = _panel.depth-visible_count-1;
      }

      // Each item sits offset times (item_width+margin.x) across and |offset| times margin.y down.
      // It is scaled by scale_rate to the power |offset|, and its depth drops one per item of
      // distance. Items beyond the edge indices are hidden, and only the floor index is enabled.
      for(int i = 0; i < _items.Count; i++) {
        float offset = i - value;
        float offset_abs = Mathf.Abs(offset);
        if(i > neg_i && i < pos_i) {
          _items[i].cachedTransform.localScale = Vector3.one * Mathf.Pow(scale_rate, offset_abs);
          _items[i].cachedTransform.localPosition = width_vec * offset
                                                    + margin_vec * offset_abs;
          _items[i].alpha = 1f;
          _items[i].depth = _panel.depth-Mathf.RoundToInt(offset_abs);
        } else if(i < neg_i || i > pos_i) {
          _items[i].alpha = 0f;
        }
        _items[i].item_enabled = (i == f_cur_item);
      }
    }
  }

  /// <summary>
  /// Handlers for the carousel buttons, each moving one item with animation.
  /// </summary>
  void on_left() {
    scroll_left(1, true);
  }

  void on_right() {
    scroll_right(1, true);
  }
}
