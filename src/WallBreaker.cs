/*
 * Shows an instant skill as a projectile effect spawned at the caster, aimed at a position, with a
 * camera shake. process_event stores the triggering object as skill_target, which
 * play_custom_effect then aims at, while fake_use aims at the first given position.
 */
using UnityEngine;
using System.Collections.Generic;

public class WallBreaker : InstantSkill
{
    protected override void play_custom_effect()
    {
        // This depends on process_event having set skill_target first.
        cast(skill_target.transform.position);
    }
    
	public override List<SkillDescriptionParameter> get_skill_description()
    {
        List<SkillDescriptionParameter> result = new List<SkillDescriptionParameter>();

        // Damage is the main effect value times the damage attribute, so 1.5 times 40 gives 60.
        result.Add(new SkillDescriptionParameter(
            LanguageManager.get_key("skill_dialog_damage"),
            (_main_effect.value * attributes.damage.value).ToString(),
            SkillDescriptionParameter.ParameterType.Positive));

        result.Add(new SkillDescriptionParameter(
            LanguageManager.get_key("skill_dialog_cooldown"),
            _countdown.ToString(),
            SkillDescriptionParameter.ParameterType.Positive));
        
		return result;
    }
	
    void cast(Vector3 target_position)
    {
        AutoDestroyEffect effect = EffectsManager.Instance.spawn_effect(_projectile_prefab_path, 25);
        effect.cachedTransform.position = caster_object.transform.position;
        effect.cachedTransform.LookAt(target_position);
        effect.gameObject.SetActive(true);
		
		Config.field_camera.shake (1.3f, 0.01f, 5f);
    }
	
	public override void fake_use(List<Vector3> targets)
    {
        if (_spawn_projectiles)
        {
            for (int i = 0; i < targets.Count; i++)
            {
                add_effects(targets[i]);
            }
        }
        
        play_cast_sound();
        
        // Only the first target gets the visual, and with no targets the sound still plays.
        if (targets.Count > 0)
            cast(targets[0]);
    }
	
	public override bool process_event(string skill_event, object param = null)
	{
		// Events with another name or an invalid target are ignored and return false.
		if (skill_event == _trigger && _main_effect.is_valid_target(param as ObjectBase))
		{
			skill_target = param as ObjectBase;

			return base.process_event(skill_event, param);
		}

		return false;
	}
}
