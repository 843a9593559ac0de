/*
 * Drops a bomb from above onto the caster and holds back event processing until it lands. init
 * spawns the bomb, which starts a 0.75 second coroutine. Until the coroutine ends, process_event
 * only records the latest event. Afterwards the coroutine replays that event through the base
 * class.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ProlamyvatelScrollSkill : InstantSkill
{
	private float _effect_value;
	private string _skill_event;
	private bool _wait_till_effect = true;

	public override void init()
	{
		base.init();
		_effect_value = _main_effect.value;
		// Projectile spawning is turned off because spawn_bomb creates the bomb itself.
		_spawn_projectiles = false;

		spawn_bomb();
	}

	public override bool process_event(string skill_event, object param = null)
	{
		_skill_event = skill_event;

		if (_wait_till_effect)
		{
			return false;
		}

		return base.process_event(skill_event, param);	
	}

	private void spawn_bomb()
	{
		GameObject projectile_obj = ResourcesManager.GetInstatinatedPrefab(_projectile_prefab_path);
		Vector3 spawn_pos = Vector3.zero;
		// The bomb starts 75 units above the world origin, not above the caster, and flies to the
		// caster's position at speed 250.
		spawn_pos.y = 75.0f;
		
		projectile_obj.gameObject.transform.localEulerAngles = new Vector3(90f, 45f, 0f);
		projectile_obj.transform.position = spawn_pos;
		
		SkillProjectile projectile = projectile_obj.GetComponent<SkillProjectile>();
		projectile.speed = 250.0f;
		projectile.set_target_position(caster_object.gameObject.transform.position);
		projectile.hit_effect = _effect_prefab_path;
		projectile.hit_effect_timer = 1f;
		projectile.disable_look_at = true;

		MonoSingleton<CoroutineManager>.Instance.StartCoroutine(wait_till_effect_finished());
	}

	private IEnumerator wait_till_effect_finished()
	{
		yield return new WaitForSeconds(0.75f);

		if (!(caster_object))
		{
			yield break;
		}

		_wait_till_effect = false;
		// Replays only the most recently recorded event; any earlier events that arrived during
		// the wait are not replayed.
		process_event(_skill_event, null);
	}

	protected override void add_effects(ObjectBase obj)
	{
		// Walls get the stored value times _extra_wall_damage, e.g. 10 × 3 = 30, while other
		// targets get the stored value. init keeps the original in _effect_value so this
		// multiplication never compounds.
		_main_effect.value = obj.is_wall ? (_effect_value * base_class.get_param<int>("_extra_wall_damage")) : _effect_value;		
		
		base.add_effects(obj);
	}
}
