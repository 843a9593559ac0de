/*
 * Fills the building info dialog for a trap: next-level build time, description, range and attack
 * type, then bars that compare damage, charges and charge cost across the current, next and
 * maximum levels. Each row or bar depends on the level data or on dialog.has_upgrade, so the set
 * of rows shown varies from trap to trap.
 */
using UnityEngine;

public class TrapInfo : ChargableGunBuildingInfo
{
	public TrapInfo(BuildingInfoDialog buildingInfoDialog, Baseclass baseclass, BuildingBase _object) : base(buildingInfoDialog, baseclass, _object)
	{ }
	
	public override void set_param()
	{
		//Собираем список параметров
		if (this.current_level < this.max_level) {
			// The next level's build time is filled only below max level; at max level time_value
			// keeps whatever text it already had.
			this.dialog.time_value.text = StringHelper.seconds_to_time(ObjectBase.class_baseclass_from_name(this.get_name_from_level(this.current_level + 1)).stage_length, 4, false);
		}
		this.dialog.description_label.cachedTransform.localPosition = new Vector3(this.dialog.description_label.cachedTransform.localPosition.x, -156f, 0f);
		this.dialog.description_label.text = this.base_class.description;
		this.dialog.setup_param(this.dialog.pararm1, LanguageManager.get_key("unit_info_dialog_attack_range"), LanguageManager.get_key("unit_info_dialog_range_tiles", this.base_class.range.ToString()));
		// An attack_aoe of zero or less counts as single-target, and any positive value shows the
		// area label.
		this.dialog.setup_param(this.dialog.pararm2, LanguageManager.get_key("unit_info_dialog_attack_type"), (this.base_class.attack_aoe <= 0f) ? LanguageManager.get_key("unit_info_dialog_attack_type_single") : LanguageManager.get_key("unit_info_dialog_attack_type_aoe"));
		
		// The damage bar is added only if current, next and max levels all have positive damage;
		// if any of them is zero or less, the row is omitted.
		if (this.base_class.damage > 0f && this.next_level_baseclass.damage > 0f && this.max_level_baseclass.damage > 0f) {
			this.dialog.setup_bar(null, LanguageManager.get_key("unit_info_dialog_attack"), this.base_class.damage, this.next_level_baseclass.damage, 0f, this.max_level_baseclass.damage, "icon_damage");
		}
		
		// The capacity row appears only for a positive _units_affected_sum_cap, so the default of
		// 0 hides it.
		if (this.base_class.get_param<int>("_units_affected_sum_cap", 0) > 0) {
			this.dialog.setup_param(this.dialog.pararm3, LanguageManager.get_key("trap_info_unit_capacity_sum"), this.base_class.get_param<int>("_units_affected_sum_cap", 0).ToString());
		}
		
		// Remaining charges are the building's output truncated to int and clamped at 0, and they
		// are 0 when there is no building.
		var charges_left = Mathf.Max(0, this.building != null ? (int)this.building.output : 0);
		
		if (this.dialog.has_upgrade) {
			this.charges_bar = this.dialog.setup_bar(
				null,
				LanguageManager.get_key("building_info_dialog_charges_number", charges_left),
				this.base_class.capacity,
				this.next_level_baseclass.capacity,
				0f,
				this.max_level_baseclass.capacity,
				this.max_level_baseclass.capacity,
				"icon_charges"
			);
		} else {
			this.charges_bar = this.dialog.setup_bar(
				null,
				LanguageManager.get_key("building_info_dialog_charges_number", charges_left),
				this.base_class.capacity,
				0f,
				0f,
				charges_left,
				this.base_class.capacity,
				"icon_charges"
			);
		}
		
		
		if (this.dialog.has_upgrade) {
			// Each cost is the money entry of the charge drop built from that level's costs,
			// parsed and then negated, so a money entry of -50 displays as 50.
			var cur_cost = -float.Parse(Config.reward_manager.get_drop("charge", this.base_class.costs, 1.0f)["money"].ToString());
			var nl_cost = -float.Parse(Config.reward_manager.get_drop("charge", this.next_level_baseclass.costs, 1.0f)["money"].ToString());
			var max_cost = -float.Parse(Config.reward_manager.get_drop("charge", this.max_level_baseclass.costs, 1.0f)["money"].ToString());
			this.dialog.setup_bar(null, LanguageManager.get_key("building_info_dialog_charge_cost"), cur_cost, nl_cost, 0f, max_cost, "icon_hud_money");
		} else {
			// Without an upgrade the next-level value passed is 0, so only the current and max
			// costs are given.
			var curCost = -float.Parse(Config.reward_manager.get_drop("charge", this.base_class.costs, 1.0f)["money"].ToString());
			var maxCost = -float.Parse(Config.reward_manager.get_drop("charge", this.max_level_baseclass.costs, 1.0f)["money"].ToString());
			this.dialog.setup_bar(null, LanguageManager.get_key("building_info_dialog_charge_cost"), curCost, 0f, 0f, maxCost, "icon_hud_money");
		}
	}
}
