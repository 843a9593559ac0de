/*
 * Sets up a shop entry for a relic class passed as untyped data. Its title comes from the static
 * name key when present, otherwise from its name. It shows a 120-unit icon and puts a description
 * tooltip on the buy button.
 */
using System;
using UnityEngine;

public class InfoRelicDialogItem : ShopDialogItem
{

	public Baseclass baseclass;


	public override void init(System.Object data)
	{
		this.baseclass = data as Baseclass;

		if (baseclass.contains("_static_name"))
			title.text = LanguageManager.get_key(baseclass.get_param<string>("_static_name"));
		else
			title.text = LanguageManager.get_key(baseclass.name);
		icon_installer.IconScale = new Vector3(120f, 120f, 1f);
		icon_installer.SetupIcon(baseclass.shop_icon, Config.gui_manager.icons_atlas);

		bg.dimension = new Vector2(120f, 40f);

		refresh();


		setup_tooltip(buy_btn.gameObject, baseclass, TooltipType.ScrollDescription, true);
	}


}
