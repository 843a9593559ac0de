/*
 * Extends the building info dialog for a barrack: when an upgrade exists, it adds one
 * tooltip-bearing item for each unit that the next level produces and the current level does not.
 */
using UnityEngine;
using System;
using System.Linq;

public class BarrackInfo : GenericBuildingInfo {
  private string new_unit;

  public BarrackInfo(BuildingInfoDialog dialog, Baseclass base_class) : base(dialog, base_class) {
  }

  public override void set_param() {
    base.set_param();
    if (!dialog.has_upgrade)
      return;
    dialog.desc_title.text = LanguageManager.get_key("building_info_dialog_barrack");
    var unit_item_prefab = ResourcesManager.GetPrefab("UIItems/BarrackUnits") as GameObject;
    string[] prod = next_level_baseclass.get_param<string[]>("_units_produce");
    string[] old_prod = base_class.get_param<string[]>("_units_produce");
    if (prod.Length > 0) {
      foreach (string pr in  prod) {
        // Units the current level already produces are skipped, and names without a baseclass are
        // dropped without any message.
        if (old_prod.Contains(pr))
          continue;
        Baseclass new_unit_class = ObjectBase.class_baseclass_from_name(pr);
        if (new_unit_class == null)
          continue;
        GameObject unit_item = NGUITools.AddChild(dialog.items_container.gameObject, unit_item_prefab);
        BarrackUnits controller = unit_item.GetComponent<BarrackUnits>();
        TooltipTarget target = controller.setup_tooltip(controller.gameObject, LanguageManager.get_key(new_unit_class.name));
        if (target != null) {
          // Setting the tooltip margin z to -30 is skipped when setup_tooltip returns null, as it
          // does on mobile.
          target.margin.z = -30;
        }
        controller.init(new_unit_class);
      }
    }

    dialog.items_container.Reposition();
    // The description label moves down to y -160 to make room for the row of unit items.
    dialog.description_label.cachedTransform.localPosition = new Vector3(dialog.description_label.cachedTransform.localPosition.x, -160, 0);
  }
}
