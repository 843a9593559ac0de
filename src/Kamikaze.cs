/*
 * An instant skill that always forces its use, plays an explosion at the caster, and lists its
 * damage and radius.
 */
using UnityEngine;
using System.Collections.Generic;

public class Kamikaze : InstantSkill {
	public Kamikaze() {
	}

	/// <summary>
	/// The force argument is ignored: the base call is always forced, and true is returned whatever
	/// the base returns.
	/// </summary>
	public override bool use_skill(bool force = false)
	{
		base.use_skill(true);
		return true;
	}

	protected override void play_custom_effect ()
	{
		// The explosion effect is spawned with a 3 second lifetime and placed at the caster's
		// current position.
		AutoDestroyEffect effect = MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Misc/explosion", 3f);
		effect.cachedTransform.position = caster_object.object_transform.position;
	}

	public override List<SkillDescriptionParameter> get_skill_description ()
	{
		List<SkillDescriptionParameter> skill_desc_params = new List<SkillDescriptionParameter>();
		// Damage is the damage attribute times the main effect value, e.g. 40 * 2 gives "80".
		skill_desc_params.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_dialog_damage"),
		                                                    (attributes.damage.value * _main_effect.value).ToString(),
		                                                    SkillDescriptionParameter.ParameterType.Negative));
		skill_desc_params.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_effect_radius"),
		                                                    (_range).ToString(),
		                                                    SkillDescriptionParameter.ParameterType.Netural));
		return skill_desc_params;
	}
}
