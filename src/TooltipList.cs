/*
 * Maps each tooltip type to the resource path of its tooltip prefab.
 */
using System.Collections.Generic;

public class TooltipList {
  public static Dictionary<TooltipType, string> list = new Dictionary<TooltipType, string>() {
    { TooltipType.String, "UIItems/Tooltip" },
    { TooltipType.ScrollDescription, "UIItems/ScrollTooltip" },
  };
}
