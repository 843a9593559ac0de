/*
 * Turns a press-and-drag on this object into scroll calls on a carousel, passing the horizontal
 * mouse movement each frame and signalling when the press ends.
 */
using UnityEngine;

public class UICarouselDrag : MonoBehaviour {
  public UICarouselView view;
  bool pressed;
  Vector3 last_pos;

  /// <summary>
  /// If no view is assigned, it uses the nearest carousel view among the parents.
  /// </summary>
  void FindCarouseView() {
    if (view == null) {
      UICarouselView tmp = NGUITools.FindInParents<UICarouselView>(transform);
      view = tmp;
    }
  }

  public void Start() {
    FindCarouseView();
  }

  void OnPress( bool isPressed ) {
    // A release after a press ends the scroll, so the carousel can settle.
    if (pressed && !isPressed && view != null) {
      view.on_end_scroll();
    }
    pressed = isPressed;
    last_pos = Input.mousePosition;
  }

  void Update() {
    if (pressed) {
      if (view != null) {
        // Moving the mouse right gives a negative delta, which scrolls toward lower indices.
        view.on_scroll((last_pos - Input.mousePosition).x);
      }
      last_pos = Input.mousePosition;
    }
  }
}
