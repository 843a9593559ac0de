/*
 * Skill effect that builds up damage while stacked on an object. When it ends, it hits each
 * distinct object on the ring of cells around that object's footprint. start_effect sets one
 * stack's damage from the caster's current damage, and stack_effect adds more until cap stacks.
 * end_effect then deals the total once to each object found on the ring.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class SkillEffectStickyBombs : SkillEffectBase<SkillEffectStickyBombs> {
	
	/// <summary>
	/// Maximum number of stacks; 0 or less means no limit.
	/// </summary>
	public int cap;
	
	private float _result_value;
	private int _stacks;

	public SkillEffectStickyBombs(Hashtable data) : base(data) {}
	public SkillEffectStickyBombs() : base() {}

	public override void load_data(Hashtable data) {
		base.load_data(data);

		if (data.ContainsKey("cap")) {
			cap = int.Parse(data["cap"].ToString());
		}
	}
	
	public override ISkillEffect make_copy() {
		SkillEffectStickyBombs res = base.make_copy() as SkillEffectStickyBombs;
		res.cap = cap;
		
		return res;
	}
	
	public override void start_effect () {
		if (skill.caster_object) {
			// Damage per stack uses the caster's damage at that moment: 40 with value 0.5 gives
			// 20.
			_result_value = skill.caster_object.attributes.damage.value * value;
			_stacks = 1;
		}
	}

	public override void stack_effect (ISkillEffect new_effect) {
		base.stack_effect (new_effect);
		
		// At cap a new stack adds no damage, so cap 3 holds at three stacks' worth. The base
		// stacking above still runs.
		if (cap > 0 && _stacks >= cap) {
			return;
		}
		
		if (skill.caster_object) {
			_result_value += skill.caster_object.attributes.damage.value * value;
			_stacks++;
		}
	}
	
	public override void end_effect () {
		if (obj) {
			ObjectBase other = null;
			List<ObjectBase> hitted_units = new List<ObjectBase>();
			// The ring lies one cell outside the footprint. x 5 with width 2 gives columns 4 to 7
			// around cells 5 and 6.
			var start_x = obj.x - 1;
			var start_y = obj.y - 1;
			var end_x = start_x + obj.width + 1;
			var end_y = start_y + obj.height + 1;
			var hit_info = HitInfo.create(skill.caster_object, _result_value, DamageType.NORMAL);
			
			// The top and bottom rows span the full width, corners included. The side loop then
			// skips those two rows.
			for (int i = start_x; i <= end_x; i++) {
				other = Config.field.get_object_at(i, start_y);
				// hitted_units stops an object that spans several ring cells from being hit more
				// than once.
				if (other && !hitted_units.Contains(other)) {
					other.hit(hit_info);						
					hitted_units.Add(other);
				}
				other = Config.field.get_object_at(i, end_y);
				if (other && !hitted_units.Contains(other)) {
					other.hit(hit_info);
					hitted_units.Add(other);
				}
			}			
			for (int j = start_y + 1; j <= end_y - 1; j++) {
				other = Config.field.get_object_at(start_x, j);
				if (other && !hitted_units.Contains(other)) {
					other.hit(hit_info);
					hitted_units.Add(other);
				}	
				other = Config.field.get_object_at(end_x, j);
				if (other && !hitted_units.Contains(other)) {
					other.hit(hit_info);
					hitted_units.Add(other);
				}
			}
		}
	}
	
	public override void add_effect_description (List<SkillDescriptionParameter> desk) {
		desk.Add(new SkillDescriptionParameter(LanguageManager.get_key("sticky_bombs_help"), (skill.attributes.damage.value * value).ToString()));
		desk.Add(new SkillDescriptionParameter(LanguageManager.get_key("sticky_bombs_cap"), cap.ToString()));
	}	
}
