/*
 * A units-dialog row for buying the next upgrade level of a unit. refresh looks up the unit's
 * upgrade, shows the next level number, and reads that level's money cost from the reward drop
 * table; a missing money entry means the maximum level, and a factory below the required level
 * locks the row. The cost turns red when the user cannot pay it.
 */
using System.Collections;
using UnityEngine;

public class UnitUpgradeItem : UnitsDialogItem
{
	public UILabel lock_text;

	public UISprite money_sprite;

	public UISprite money_ico;

	public override void refresh()
	{
		if (baseclass.upgrade_id == 0)
		{
			Debug.LogWarning(baseclass.item_name + " has no upgrades");
			money_sprite.gameObject.SetActive(value: false);
			money_ico.gameObject.SetActive(value: false);
			cost.gameObject.SetActive(value: false);
			lock_text.text = "No upgrades";
			return;
		}
		UserUpgrade upgrade = UpgradesManager.get_upgrade(baseclass.upgrade_id);
		UpgradeBaseclass upgrade_base = DataListBase<SkillsList, UpgradeBaseclass>.get_by_id(baseclass.upgrade_id);
		// No stored upgrade counts as level 0, so the first upgrade bought is level 1 and uses
		// drop key "create_0".
		int num = ((upgrade != null) ? upgrade.level : 0);
		int num2 = num + 1;
		counter.text = (num + 1).ToString();
		Hashtable drop = Config.reward_manager.get_drop("create_" + num, upgrade_base.costs);
		lock_text.cachedGameObject.SetActive(value: false);
		lock_sprite.cachedGameObject.SetActive(value: false);
		if (!drop.ContainsKey("money"))
		{
			set_lock(flag: true, LanguageManager.get_key("unit_upgrade_dialog_max_level"));
			buy_btn.collider.enabled = true;
			return;
		}
		int required_level = upgrade_base.get_required_level(num2);
		// Expects wnd to be a UnitSelectDialog; with no factory set, the level check is skipped.
		if ((bool)(wnd as UnitSelectDialog).factory && (wnd as UnitSelectDialog).factory.base_class.level < required_level)
		{
			set_lock(flag: true, LanguageManager.get_key("building_info_level_factory_req", required_level, (wnd as UnitSelectDialog).factory.base_class.name));
			return;
		}
		// The drop stores money as a negative amount, so it is negated to get a positive price.
		int num3 = -(int)drop["money"];
		cost.text = StringHelper.format_cost(num3);
		if (num3 > Config.app_user.money)
		{
			cost.color = Color.red;
		}
		else
		{
			cost.color = base.init_color;
		}
		buy_btn.collider.enabled = true;
	}

	/// <summary>
	/// Ignores flag and always locks: it hides the normal widgets, shows the lock text and sprite,
	/// and disables buying.
	/// </summary>
	public override void set_lock(bool flag, string text = "")
	{
		hide_elements_container.SetActive(value: false);
		lock_text.text = text;
		lock_text.cachedGameObject.SetActive(value: true);
		lock_sprite.cachedGameObject.SetActive(value: true);
		buy_btn.collider.enabled = false;
	}
}
