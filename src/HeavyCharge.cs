/*
 * An instant skill that lists its structure damage and changed attack rate for the skill dialog.
 * It also reacts to two skill events: each attack start puts a fresh copy of the second effect on
 * the caster, and the caster's death fires the skill.
 */
using System.Collections.Generic;

public class HeavyCharge : InstantSkill {
	public HeavyCharge() {
	}
	
	public override List<SkillDescriptionParameter> get_skill_description ()
	{
		List<SkillDescriptionParameter> skill_desc_params = new List<SkillDescriptionParameter> ();
		skill_desc_params.Add (new SkillDescriptionParameter (LanguageManager.get_key ("skill_dialog_effect_structures_damage"),
		                                                      (attributes.damage.value * _main_effect.value).ToString (),
		                                                      SkillDescriptionParameter.ParameterType.Negative));
		// Attack rate is scaled by the second effect as a percent change, e.g. rate 2 with effect
		// -25 gives 2/100*75 = "1.5".
		skill_desc_params.Add (new SkillDescriptionParameter (LanguageManager.get_key ("skill_dialog_effect_attack_rate"),
		                                                      (attributes.attack_rate.value / 100f * (100f + _effects [1].value)).ToString ("f1"),
		                                                      SkillDescriptionParameter.ParameterType.Negative));
		return skill_desc_params;
	}

	public override bool process_event(string skill_event, object param = null)
	{
		if (skill_event == "start_attack") {
			// A copy is added so that each attack gets its own effect instance.
			caster_object.add_effect(_effects[1].make_copy());
		} else if (skill_event == "death") {
			// On death the skill is used without forcing it.
			use_skill(false);
		}
		// The result is false for every event, handled or not.
		return false;
	}
}
