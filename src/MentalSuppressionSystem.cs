/*
 * An instant skill that lists its area, target and activation distance, and draws its visual at a
 * target. Both the object and the position paths end in one position-based routine. That routine
 * spawns a 2 second effect a fixed height above the target, sets it spinning, and runs a two-step
 * scale tween. The first step spreads it flat to the effect radius and the second shrinks it away.
 * fake_use runs the same visual at a list of positions without going through the object path.
 */
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class MentalSuppressionSystem : InstantSkill {
	public MentalSuppressionSystem() {
	}

	public override List<SkillDescriptionParameter> get_skill_description ()
	{
		List<SkillDescriptionParameter> skill_desc_params = new List<SkillDescriptionParameter>();
		skill_desc_params.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_effect_covered_area"),
		                                                    _main_effect.radius.ToString(),
		                                                    SkillDescriptionParameter.ParameterType.Netural));
		skill_desc_params.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_effect_target"),
		                                                    LanguageManager.get_key("mental_suppression_skill_target"),
		                                                    SkillDescriptionParameter.ParameterType.Negative));
		skill_desc_params.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_effect_distance_to_active"),
		                                                    _range.ToString(),
		                                                    SkillDescriptionParameter.ParameterType.Netural));
		return skill_desc_params;
	}

	protected override void spawn_effect(ObjectBase obj, float duration)
	{
		// The Unity object test skips a null or destroyed target, so no effect is spawned for it.
		if (obj) {
			spawn_effect(obj.object_transform.position, duration);
		}
	}

	protected override void spawn_effect(Vector3 target, float duration)
	{
		AutoDestroyEffect script = MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Skills/mind_control", 2f);
		Vector3 pos = target;
		// The height is pinned at 5 so the effect sits above the ground whatever the target's
		// height is.
		pos.y = 5f;
		script.cachedTransform.position = pos;
		Rotator rotator = script.cachedGameObject.AddComponent<Rotator>();
		rotator.angle = new Vector3(0f, 180f, 0f);
		TweenParms tweenParams = new TweenParms();
		Sequence seq = new Sequence();
		// Y scale goes to 0 while X and Z reach the radius, so a radius of 6 spreads the effect
		// into a flat 6 by 6 disc.
		tweenParams.Prop("localScale", new Vector3(_main_effect.radius, 0f, _main_effect.radius));
		tweenParams.Ease(EaseType.Linear);
		Tweener part1 = HOTween.To(script.cachedTransform, 0.5f, tweenParams);
		tweenParams.Ease(EaseType.EaseInOutQuart);
		tweenParams.Prop("localScale", Vector3.zero);
		// The 0.5 second grow step and the 1.5 second shrink step add up to the 2 second effect
		// lifetime.
		Tweener part2 = HOTween.To(script.cachedTransform, 1.5f, tweenParams);
		seq.Append(part1);
		seq.Append(part2);
		seq.Play();
	}

	public override void fake_use (List<Vector3> targets)
	{
		// An empty list spawns nothing, and each position gets its own effect.
		for(int i = 0; i < targets.Count; i++) {
			spawn_effect(targets[i], 1f);
		}
	}
}
