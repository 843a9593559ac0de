/*
 * Skill effect that switches wall passing on a unit for the effect's duration and builds its
 * scroll tooltip. Buildings are left alone. On start the flag follows value; on end it goes back
 * to true only for defender-side units. Both steps clear the AI's current target, so the unit
 * picks a new one under the changed rule.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class SkillEffectWalkThruWalls : SkillEffectBase<SkillEffectWalkThruWalls> {
	
	public SkillEffectWalkThruWalls(Hashtable data) : base(data) {}
	public SkillEffectWalkThruWalls() : base() {}
	
	public override void start_effect () {
		if (obj.is_building) return;
		
		var unit = obj as UnitBase;
		// Any non-zero value enables wall passing.
		unit.CanWalkThruWalls = Convert.ToBoolean(value);
		unit.ai.current_target = null;
	}
	
	public override void end_effect() {
		if (!obj || obj.is_building)
			return;
		
		var unit = obj as UnitBase;
		unit.CanWalkThruWalls = unit.side == Config.SIDE_DEFENDER;
		unit.ai.current_target = null;
	}
	
	public override List<SkillDescriptionParameter> get_scroll_description(SkillBase _skill) {
		List<SkillDescriptionParameter> result = new List<SkillDescriptionParameter>();
		var upgraded = _skill.base_class.get_param<bool>("_range_upgraded", false);
		string _value_color = (upgraded) ? 
			_skill.base_class.get_param<string>("_skills_color") : "[00FFF4]";			
		result.Add(new SkillDescriptionParameter("[00FFF4]" + LanguageManager.get_key("scroll_tooltip_walk_thru_walls")));
		// The distance shown is twice the skill range, in the configured colour when
		// _range_upgraded is set.
		result.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_tooltip_distance"), _value_color + (_skill.range * 2f).ToString()));
		
		return result;
	}
}
