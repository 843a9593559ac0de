/*
 * Fills one loot icon in the win dialog. The quantity label gets a color prefix, known resource
 * keys map to fixed sprites and localized names, and any other key is looked up as an item class
 * for its shop icon and name.
 */
using UnityEngine;
using System;

public class WinDialogLootIcon : BaseGuiElement {
    public UILabel count;
    public IconInstaller icon;
	
	public void init(string item_name, int quantity, string color) {
		count.text = color + StringHelper.format_cost(quantity, " ");
		string name = string.Empty;
		string sprite_name = string.Empty;
		UIAtlas sprite_atlas = Config.gui_manager.icons_atlas;
		switch (item_name) {
			case "hero_exp":
				sprite_name = "HumanHeroSmall";
				// Only the hero entry keeps the icons atlas, and its icon is nudged up by 0.5.
				icon.transform.localPosition += new Vector3(0f, 0.5f, 0f);
				name = LanguageManager.get_key("hero_dialog_progress");
				break;
			case "gold":
				sprite_atlas = Config.gui_manager.gui_atlas;
				sprite_name = "icon_hud_gold";
				name = LanguageManager.get_key("resource_gold");
				break;
			case "money":
				sprite_atlas = Config.gui_manager.gui_atlas;
				sprite_name = "icon_hud_money";
				name = LanguageManager.get_key("resource_money");
				break;
			case "points":
				sprite_atlas = Config.gui_manager.gui_atlas;
				sprite_name = "points_icon";
				name = LanguageManager.get_key("tournament_points");
				break;
			case "rating":
				sprite_atlas = Config.gui_manager.gui_atlas;
				sprite_name = "icon_hud_rating";
				name = LanguageManager.get_key("resource_rating");
				break;
			default:
				// An unknown item name leaves both sprite and name empty, so no tooltip is
				// attached.
				Baseclass clas = ObjectBase.class_baseclass_from_name(item_name);
				if (clas != null) {
					sprite_name = clas.shop_icon;
					name = clas.name;
				}
				break;
		}
        
        icon.depth = 3;
        icon.reliativeWidth = 42f;
        icon.IconPivot = UIWidget.Pivot.Center;
        icon.SetupIcon(sprite_name, sprite_atlas);
        
		if (!string.IsNullOrEmpty(name)) {
			setup_tooltip(icon.gameObject, name, TooltipType.String);
		}
	}

	public float Width {
		get {
			// Example: a 30-wide count label gives 40 + 30 + 15 = 85.
			return 40 + count.width + 15;
		}
	}
}
