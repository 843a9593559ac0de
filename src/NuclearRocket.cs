/*
 * Fires a rocket detached from the caster, which must be a HumanGunner, as a skill projectile.
 * Both spawn_projectile overloads call spawn_base_projectile, which copies speed, attacker, hit
 * effect and the skill's effects onto the rocket and launches it. Only after that does the caller
 * set the target object or target position. process_event drops plain damage events and renames
 * percent-damage events to the plain name before passing them to the base class.
 */
using UnityEngine;
using System.Collections.Generic;

public class NuclearRocket : ProjectileSkill
{
	protected override SkillProjectile spawn_base_projectile()
	{
		// The caster must be a HumanGunner, because the 'as' cast yields null for any other caster
		// and the call on it would throw.
		var projectile = (caster_object as HumanGunner).detach_rocket();
		projectile.speed = base_class.projectile_speed;
		projectile.attacker = caster_object;
		projectile.hit_effect = _effect_prefab_path;
		projectile.hit_effect_timer = 1.5f;
		projectile.effects = _effects;
		
		projectile.launch();

		return projectile;
	}
	
	public override bool process_event(string skill_event, object param = null)
	{
		// Because of these two checks, the base class sees "damage_recieved" only when it arrived
		// as "damage_percent_recieved". A plain "damage_recieved" event returns false without
		// reaching the base class.
		if (skill_event == "damage_recieved") // skip damage processing
			return false;
		if (skill_event == "damage_percent_recieved")
			skill_event = "damage_recieved";
			
		return base.process_event(skill_event, param);
	}
	
	protected override ProjectileBase spawn_projectile(ObjectBase obj)
	{
		SkillProjectile projectile = spawn_base_projectile();
		projectile.target = obj;
		return projectile;
	}
	
	protected override ProjectileBase spawn_projectile(Vector3 target)
	{
		SkillProjectile projectile = spawn_base_projectile();
		projectile.set_target_position(target);
		return projectile;
	}
	
	public override List<SkillDescriptionParameter> get_skill_description()
	{
		// Damage is the damage attribute times the main effect value, formatted with no decimals:
		// 40 × 1.5 gives "60".
		List<SkillDescriptionParameter> descs = new List<SkillDescriptionParameter>();
	
		// damage
		descs.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_dialog_damage"), (attributes.damage.value * _main_effect.value).ToString("0"), SkillDescriptionParameter.ParameterType.Negative));
	
		// actual description here, comes from localization:
		descs.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_effect_target"), LanguageManager.get_key("nuclear_rocket_skill_target"), SkillDescriptionParameter.ParameterType.Negative));
		
		// charge
		descs.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_dialog_casting_time"), LanguageManager.get_key("seconds_medium", new object[] {_casting_time.ToString()} ), SkillDescriptionParameter.ParameterType.Netural));
	
		// explode
		descs.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_effect_explode"), _main_effect.radius.ToString(), SkillDescriptionParameter.ParameterType.Netural));
		return descs;
	}
}
