/*
 * A carousel entry whose alpha and depth pass through to its own panel, with a hook that runs when
 * it becomes or stops being the current item.
 */
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UICarouselItem : BaseGuiElement {
  bool _enabled = true;
  [HideInInspector]
  public UIPanel panel;

  public void Awake() {
    panel = GetComponent<UIPanel>();
  }

  /// <summary>
  /// The hook runs only when the value actually changes.
  /// </summary>
  public bool item_enabled {
    get { return _enabled; }
    set {
      if(_enabled != value) {
        _enabled = value; 
        on_item_state(value);
      }
    }
  }

  protected virtual void on_item_state(bool enabled) {
    
  }

  public float alpha {
    get { return panel.alpha; }
    set { panel.alpha = value; }
  }

  public int depth {
    get { return panel.depth; }
    set { panel.depth = value; }
  }
}
