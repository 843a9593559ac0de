/*
 * Specializes a tech ranged unit. Every bullet it fires also spawns a hit effect, and its gun is
 * found under a tower child. Skill index 2 plays a deploy animation, which is reversed when
 * removing an effect lets the unit move again after it had a speed of zero. Replay events of type
 * 6 reuse that same deploy animation.
 */
using UnityEngine;

public class HumanTank : TechRangeBase
{
	protected override ProjectileBase spawn_bullet(ObjectBase target, Vector3 fake_target, DamageType dt)
	{
		ProjectileBase projectile = base.spawn_bullet(target, 
            fake_target,
            dt);
        
		AutoDestroyEffect effect = MonoSingleton<EffectsManager>.Instance
            .spawn_effect("Prefubs/Misc/tank_target_hit_v2",
                          0.75f);
		// When there is no target, the effect is placed at fake_target instead of at the target's
		// model center.
		effect.cachedTransform.position = target ? target.model_center : fake_target;

		return projectile;
	}
    
	protected override void init_gun()
	{
		_tower = _prefab.Find("tower");
		// If there is no tower child, _gun is left untouched.
		if(_tower)
		{
			_gun = _tower.Find("tank_human_barrels_001/gun");
		}
	}

	public override void play_cast_animation()
	{
		// The as-cast needs a TankAnimation controller, and any other controller type makes this
		// call throw.
		if(selected_skill_index == 2)
		{
			(_animation_controler as TankAnimation).play_deploy(1.0f);
		}
	}

	public void play_reverce_deploy()
	{
		if(selected_skill_index == 2)
		{
			(_animation_controler as TankAnimation).play_reverce_deploy();
		}
	}

	public override void remove_effect(ISkillEffect effect)
	{
		// Speed is sampled before the removal so that a change from 0 to above 0 can be detected.
		// For example, a speed of 0 before and 2 after clears the target and reverses the deploy.
		float speed = attributes.speed.value;
		base.remove_effect(effect);

		if(speed == 0 && attributes.speed.value > 0)
		{
			_ai.current_target = null;
			play_reverce_deploy();
		}
	}
    
	protected override string muzzleflash_prefab
	{
		get
		{ 
			return "Prefubs/Misc/tank_muzzleflash";
		}
	}

	public override float attack_delay
	{
		get
		{ 
			return 0.0f;
		}
	}

	protected override void on_path_found()
	{
		// Sets _fire_timer to 1.5 seconds past the current time, and this replaces the base hook.
		_fire_timer = Time.time + 1.5f;
	}

	public override void play_attack_sound()
	{
		MonoSingleton<SoundManager>.Instance.play("attack_tank",
                                                  object_transform.position);
	}

	public override void play_death_sound()
	{
		MonoSingleton<SoundManager>.Instance.play("death_tank",
                                                  object_transform.position);
	}

	protected override void play_replay_animation(ReplayEvent ev)
	{
		_animation_controler.stop_cast();		
		// stop_cast always runs first, and only type 6 bypasses the base replay handling.
		if(ev.value_anim.type == 6)
		{
			(_animation_controler as TankAnimation).play_deploy(1.0f);
		}
		else
		{
			base.play_replay_animation(ev);
		}
	}
}
