 /*
  * Fills the building info dialog for a gun building with an attack bar and three stat rows
  * (attack rate, range in tiles, single or area attack) on top of the generic building info.
  */
 using UnityEngine;

 public class GunBuildingInfo : GenericBuildingInfo {

    public GunBuildingInfo(BuildingInfoDialog dialog, Baseclass base_class) : base(dialog, base_class) {
    }

    public override void set_param() {
        base.set_param();

        // The bar runs from 0 to the max-level damage and shows the current and next-level damage.
        dialog.setup_bar(null, LanguageManager.get_key("unit_info_dialog_attack"), base_class.damage,
            next_level_baseclass.damage, 0f, max_level_baseclass.damage, "icon_damage");
        
        dialog.setup_param(dialog.pararm1, 
                        LanguageManager.get_key("unit_info_dialog_attack_rate"), 
                        LanguageManager.get_key("unit_info_dialog_attack_per_second", base_class.attack_rate.ToString()));

        dialog.setup_param(dialog.pararm2, 
                        LanguageManager.get_key("unit_info_dialog_attack_range"), 
                        LanguageManager.get_key("unit_info_dialog_range_tiles", base_class.range.ToString()));

        dialog.setup_param(dialog.pararm3, 
                        LanguageManager.get_key("unit_info_dialog_attack_type"), 
                        base_class.attack_aoe > 0 ? LanguageManager.get_key("unit_info_dialog_attack_type_aoe") : LanguageManager.get_key("unit_info_dialog_attack_type_single"));

        // Keeps the description label's x position and puts it at y = -156, below the three stat
        // rows.
        dialog.description_label.cachedTransform.localPosition = new Vector3(dialog.description_label.cachedTransform.localPosition.x, -156, 0);
    }

}
