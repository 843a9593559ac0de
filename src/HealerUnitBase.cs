/*
 * A ranged unit that heals instead of shooting. attack runs three timers off the attack rate: the
 * animation starts the cycle, then the sound plays, then healing lands on the target, or on every
 * object of the target's player within the AOE radius. Each heal draws a beam scaled to the
 * distance and records a spawn-bullet replay event, so play_event can redraw the beam during
 * replays. go_to starts a path search toward the target only from the idle phase.
 */
using UnityEngine;

public class HealerUnitBase : RangeUnitBase
{
	protected override void add_ai()
	{
		// When Config.is_player_user() is true, no MedicAI is created here.
		if(Config.is_player_user())
			return;

		_ai = new MedicAI(this);
	}
	
	/// <summary>
	/// The override is left empty, so the base gun setup does not run for healers.
	/// </summary>
	protected override void init_gun()
	{

	}

	public override void attack(ObjectBase target)
	{

		// A unit with zero base damage never heals. No timer starts while an active skill is
		// running.
		if(attributes.damage.base_value == 0 || _active_skill!=null )
			return;
		
		if(_fire_timer <= Time.time)
		{
			start_attack_animation();
			
			// Example: attack rate 2 and attack_delay 0.5 give a new cycle every 0.5 s, with the
			// heal landing 0.25 s after the cycle starts.
			_fire_timer = Time.time + 1.0f/attributes.attack_rate.value;
			_bullet_timer = Time.time + attack_delay/attributes.attack_rate.value;
			_attack_sound_timer = Time.time + attack_sound_delay/attributes.attack_rate.value;
		}
	
		if(_attack_sound_timer <= Time.time)
		{
			// Setting the timer to infinity makes the sound fire once per cycle until the next
			// cycle resets it.
			_attack_sound_timer = float.PositiveInfinity;
			if(object_transform)
			{
				records_event(new ReplayEvent(ReplayEvent.TYPE_ATTACK_SOUND));
				play_attack_sound();
			}
		}
		
		if(_bullet_timer <= Time.time)
		{
			// This disarms the heal in the same way, so it is applied once per cycle.
			_bullet_timer = float.PositiveInfinity;
			if(target!=null)
			{
				heal_ally(target);
			}
		}
		
		// Turning toward the target happens on every call, not only when a cycle starts.
		look_at(target);
	}

	public override void play_event(ReplayEvent ev)
	{
		if(ev.type == ReplayEvent.TYPE_SPAWN_BULLET)
		{
			heal_effect(ev.value_v);
			return;
		}

		base.play_event(ev);
	}

	protected virtual void heal_ally(ObjectBase target)
	{
		spawn_heal_effect();
		
		// With an aoe of 1 or less, only the target is healed. Above 1, objects within aoe of the
		// target's position on the target's player layer are healed instead.
		if(attributes.attack_aoe.value > 1)
		{
			ObjectBase[] objs = ObjectsInRadiusManager.objects_in_radius_physics_mask(target.object_transform.position,attributes.attack_aoe.value,1 << Config.PLAYER_LAYERS[target.player]);
			foreach(ObjectBase obj in objs)
			{
				obj.heal(attributes.damage.value);
			}
		}
		else
		{
			target.heal(attributes.damage.value);
		}
	}
	
	protected virtual void spawn_heal_effect()
	{
		// The beam aims at the AI's current target, which is read separately from the target
		// passed to heal_ally.
		ObjectBase target = _ai.current_target;
		if(target)
		{
			records_event(new ReplayEvent(ReplayEvent.TYPE_SPAWN_BULLET, target.model_center));
			heal_effect(target.model_center);
		}
	}
	private void heal_effect(Vector3 _pos)
	{
		// The beam lives 0.3 s. Its z scale is set to the distance from this unit to the end
		// point, then it is moved to the bullet origin and turned to face the point.
		AutoDestroyEffect destroy_effect = (AutoDestroyEffect)MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Skills/heal_ray",0.3f);
		
		float dist = Vector3.Distance(_pos,object_transform.position);
		Vector3 ls = destroy_effect.transform.localScale;
		ls.z = dist;
		destroy_effect.transform.localScale = ls;
		
		destroy_effect.cachedTransform.position = bullet_inital_position;
		destroy_effect.transform.LookAt(_pos);
	}

	public override void go_to(ObjectBase target, bool force)
	{
		// force is not used. A search only starts when no path phase is active, the target exists
		// and speed is above zero.
		if(_path_step != PathPhase.IDLE || !target || attributes.speed.value <= 0.0f)
			return;
		
		_path_step = PathPhase.SEARCH_PATH;
		
		// Keeps the target as _target_build when it is a building, otherwise clears _target_build.
		_target_build = target.is_building ? target as BuildingBase : null;
		
		search_path(target.object_transform.position,Config.field.grid_builds_walls_mask);
	}
}
