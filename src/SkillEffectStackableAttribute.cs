/*
 * Skill effect that adds to one attribute, either as a flat amount or as a percentage multiplier.
 * It grows with each stack up to an optional cap. _result_value starts at value on load, gains
 * value per stack and is clamped toward cap, after which the object recalculates its attributes.
 * It also builds tooltip lines for the per-stack value and for the cap.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class SkillEffectStackableAttribute : SkillEffectBase<SkillEffectStackableAttribute> {
	
	/// <summary>
	/// Zero means no cap. For negative values the cap acts as a lower bound.
	/// </summary>
	public float cap;
		
	private float _result_value;
	
	public SkillEffectStackableAttribute(Hashtable data) : base(data) {}
	public SkillEffectStackableAttribute() {}
		
	public override void load_data(Hashtable data) {
		base.load_data(data);

		if (data.ContainsKey("cap")) {
			cap = float.Parse(data["cap"].ToString());
		}
		
		// Starts at one stack's worth.
		_result_value = value;
	} 
	
	public override ISkillEffect make_copy() {
		var res = base.make_copy() as SkillEffectStackableAttribute;
		res.cap = cap;
		
		return res;
	}

	public override void apply_bonuses(ObjectBase obj) {		
		Attribute attribute = obj.attributes.GetAttribute(field);
		if (attribute == null)
			return;
		
		// Type 0 adds a flat amount. Any other type adds value/100 to the multiplier, so 25 gives
		// +0.25.
		if (type == 0) {
			attribute.add_value += _result_value;
		} else {
			attribute.multiplier += _result_value / 100f;
		}		
	}

	public override void stack_effect (ISkillEffect new_effect) {
		base.stack_effect (new_effect);
		
		_result_value += value;
		
		if (cap != 0) {
			// if field max_hitpoints special case
			if (field == "max_hitpoints" 
				&& _result_value > cap) {
				obj.attributes.hitpoints += (obj.attributes.max_hitpoints.base_value / 100f * value);
				obj.attributes.hitpoints = Mathf.Min(obj.attributes.hitpoints, obj.attributes.max_hitpoints.value);
			}
			
			// Clamped in the direction of value. Value 10 with cap 30 goes 10, 20, 30, 30; value
			// -10 with cap -30 holds at -30.
			_result_value = (value > 0) ?
				Mathf.Min(_result_value, cap) : Mathf.Max(_result_value, cap);
		}
		
		obj.recalc_attributes();
	}
	
	public override void add_effect_description (List<SkillDescriptionParameter> desk) {
		// A percentage of -100 or lower is shown as a single zero line instead of a number.
		if (type == 1
			&& value <= -100) {
			desk.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_dialog_effect_" + field + "_zero")));
			return;
		}	
		
		// Zero or positive values get a plus sign and the Positive type. The cap line reuses the
		// sign and type of the value.
		string sign_text = (value < 0) ? string.Empty : "+";
		string type_text = (type == 1) ? "%" : string.Empty;
		desk.Add(
			new SkillDescriptionParameter(
				LanguageManager.get_key("skill_dialog_effect_stack_" + field), 
				sign_text + value + type_text, 
				(sign_text == "+") ? SkillDescriptionParameter.ParameterType.Positive : SkillDescriptionParameter.ParameterType.Negative
			)
		);
		
		if (cap != 0) {
			desk.Add(
				new SkillDescriptionParameter(
					LanguageManager.get_key("skill_dialog_effect_stack_max"), 
					sign_text + cap + type_text, 
					(sign_text == "+") ? SkillDescriptionParameter.ParameterType.Positive : SkillDescriptionParameter.ParameterType.Negative
				)
			);
		}
	}
}
