/*
 * Shows one loot entry as an icon with its formatted quantity and, when a label is found, a string
 * tooltip. The four fixed resource keys map to set sprites. Any other name is looked up as an item
 * class.
 */
using UnityEngine;

public class InventoryDialogLootIcon : BaseGuiElement
{

	public UILabel count;
	public IconInstaller icon;

	public void init(string item_name, int quantity)
	{
		count.text = StringHelper.format_cost(quantity, " ");

		string tooltip_text = string.Empty;
		string icon_name = string.Empty;

		UIAtlas atlas = Config.gui_manager.icons_atlas;

		switch (item_name)
		{
		case "hero_exp":
			icon_name = "HumanHeroSmall";
			// The shift adds to the current position, so each call on the same object raises the
			// icon by another half unit.
			icon.gameObject.transform.localPosition += new Vector3(0, 0.5f, 0);
			tooltip_text = LanguageManager.get_key("hero_dialog_progress");
			break;
		case "gold":
			atlas = Config.gui_manager.gui_atlas;
			icon_name = "icon_hud_gold";
			tooltip_text = LanguageManager.get_key("resource_gold");
			break;
		case "money":
			atlas = Config.gui_manager.gui_atlas;
			icon_name = "icon_hud_money";
			tooltip_text = LanguageManager.get_key("resource_money");
			break;
		case "rating":
			atlas = Config.gui_manager.gui_atlas;
			icon_name = "icon_hud_rating";
			tooltip_text = LanguageManager.get_key("resource_rating");
			break;
		default:
			Baseclass item_baseclass = ObjectBase.class_baseclass_from_name(item_name);
			// An unknown name leaves the icon name empty and attaches no tooltip.
			if (item_baseclass != null)
			{
				icon_name = item_baseclass.shop_icon;
				tooltip_text = item_baseclass.name;
			}
			break;
		}

		//set icon
		icon.depth = 3;
		icon.reliativeWidth = 64f;
		icon.SetupIcon(icon_name, atlas);

		//setup tooltip
		if (!string.IsNullOrEmpty(tooltip_text))
			setup_tooltip(icon.gameObject, tooltip_text, TooltipType.String, false);
	}

}
