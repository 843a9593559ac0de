/*
 * Inline color picker: `Start` adds one `ColorItem` child per shared color, stores itself in the
 * static `instance` and hides itself. Showing it highlights the item that matches the app user's
 * current color. `color_change` queues a "set_color" command, moves the highlight and raises
 * `ColorItem.OnColorChange`. The highlight sprite and current color are static, so every instance
 * shares them.
 */
using UnityEngine;
using System.Collections;

public class ColorPicker : MonoBehaviour 
{
    public static ColorPicker instance;

    void Start () 
    {
        GameObject color_item = ResourcesManager.GetPrefab("UIItems/ColorItem") as GameObject;

        foreach (int c in SharedConfig.colors)
        {
            GameObject new_item = NGUITools.AddChild(gameObject, color_item);
            var item_script = new_item.GetComponent<ColorItem>();
            item_script.init(c);
        }
        instance = this;
        gameObject.SetActive(false);
    }

	static UISprite last_color_bg;
    static int current_color;
    public static int CurrentColor
    {
        get { return current_color; }
    }
    public bool Visible
    {
        get { return gameObject.activeSelf; }
        // Setting the current value does nothing. The highlight is recomputed on the first show,
        // or when the user's color differs from the one last recorded, by marking the matching
        // item green and the previous one white.
        set 
        {
            if (gameObject.activeSelf == value) return;
            //if first show
			if (last_color_bg == null || current_color != (int)Config.app_user.color)
            {
                foreach (Transform child in transform)
                {
                    ColorItem item = child.GetComponent<ColorItem>();
                    if ((int)Config.app_user.color == item.color.color.GetIntColor())
                    {
                        item.bg.color = Color.green;
                        if (last_color_bg != null)
                            last_color_bg.color = Color.white;
                        last_color_bg = item.bg;
                        current_color = (int)Config.app_user.color;
                    }
                }
            }
            gameObject.SetActive(value);
        }
    }
  
  /// <summary>
  /// The highlight and `current_color` are updated locally right after the command is queued,
  /// without waiting for a server reply.
  /// </summary>
  public static void color_change(Color color, UISprite bg)
  {
    Config.request_queue.add_queued_command("set_color",
                                             new Hashtable
                                             {
                                                 {"color", color.GetIntColor()},
                                             },
											null);
    if (last_color_bg != null) last_color_bg.color = Color.white;
    last_color_bg = bg;
    current_color = color.GetIntColor();
    ColorItem.OnColorChange(color);
    Debug.Log("change " + color.ToString());
  }
}
