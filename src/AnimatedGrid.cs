/*
 * Keeps a vertical column of child objects and slides them into evenly spaced slots with HOTween.
 * add_item parents a new object two item heights below the last one, and reposition then tweens
 * every item into its slot. Each new tween starts only after any running tween on that item is
 * killed, so tweens never fight. clear destroys the objects, while remove_item only stops the
 * tween and drops the object from the list.
 */
using Holoville.HOTween;
using System.Collections.Generic;
using UnityEngine;

public class AnimatedGrid : BaseGuiElement
{
  public float item_height = 95;
  public float animation_time = 1f;
  List<GameObject> items = new List<GameObject>();

  public void add_item(GameObject obj)
  {
    Vector3 init_pos = Vector3.zero;
    if(items.Count > 0)
      init_pos.y = items[items.Count - 1].transform.localPosition.y;
    // With no items this starts at y = -190 for the default height of 95, below the slot
    // reposition will give it.
    init_pos.y -= item_height * 2;
    obj.layer = this.gameObject.layer;
    obj.transform.parent = this.transform;
    obj.transform.localScale = Vector3.one;
    obj.transform.localPosition = init_pos;
    items.Add(obj);
  }

  public void clear()
  {
    foreach (GameObject obj in items)
      if(obj)
        GameObject.Destroy(obj);
    items.Clear();
  }

  public void reposition()
  {
    if(ShouldReposition)
    {
      // Integer division centres the column: 5 items at height 95 start at y = 190 and step down
      // through 95, 0, -95 to -190.
      Vector3 position = new Vector3(0, item_height * (items.Count / 2), 0);
      foreach(GameObject item in items)
      {
        HOTween.Kill(item);
        HOTween.To(item.transform, animation_time, "localPosition", position);
        position.y -= item_height;
      }
    }
    else if(ShouldRepositionLast)
    {
      HOTween.Kill(items[0]);
      HOTween.To(items[0].transform, animation_time, "localPosition", Vector3.zero);
    }
  }

  bool ShouldReposition
  {
    get
    {
      return items.Count > 1;
    }
  }

  bool ShouldRepositionLast
  {
    get
    {
      // This uses world position, so a lone item is moved to local zero only while it sits below
      // the world origin.
      return items.Count == 1 && items[0].transform.position.y < 0;
    }
  }

  public void remove_item(GameObject obj)
  {
    HOTween.Kill(obj);
    items.Remove(obj);
  }
}
