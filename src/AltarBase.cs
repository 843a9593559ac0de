using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hero altar. It is busy while a hero rests, and its window is the hero shop.
/// </summary>
public class AltarBase : BuildingBase
{
	public bool producing
	{
		get { return HeroesManager.heroes_need_heal(); }
	}

	public override bool execute_tool()
	{
		base.execute_tool();
		if (_current_menu && !is_upgrading)
		{
			_current_menu.add_train_hero_button();
			if (producing)
				_current_menu.add_heal_hero_button();
		}
		return true;
	}

	/// <summary>
	/// param is the tag of a hero to point at, or null.
	/// </summary>
	public override void show_window(object param = null)
	{
		// Every hero of the player's race; the dialog locks those missing from this altar's _heroes.
		List<Baseclass> heroes = new List<Baseclass>();
		foreach (var bc in DataListBase<ObjectsList, Baseclass>.id_to_baseclass)
		{
			if (bc.Value.tag == "hero" && bc.Value.race == Config.app_user.race)
				heroes.Add(bc.Value);
		}

		Hashtable parameters = new Hashtable();
		parameters.Add("content", heroes);
		parameters.Add("focus", param != null ? param.ToString() : null);
		parameters.Add("baseclass", base_class);
		GenericBaseDialog<HeroShopDialog>.show_dialog(parameters);
	}
}
