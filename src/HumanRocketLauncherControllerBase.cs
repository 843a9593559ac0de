/*
 * A rocket launcher turret driven by ArtilleryAI. Each read of gun advances to the next child of
 * its tower, so successive reads cycle through the launch points. In replays, spawn-bullet events
 * create a rocket at the next launch point, aimed at the recorded position and carrying the
 * class's speed, damage and aoe. Every other event goes to the base.
 */
using System.Collections.Generic;
using UnityEngine;

public class HumanRocketLauncherControllerBase : GunTurretBase 
{

	int gun_index = 0;
	bool _replay_attack_phase = false;
	List<Transform> guns = new List<Transform>();

	protected override void init_ai()
	{
		_ai = new ArtilleryAI(this);
	}

	public override void on_prefab_loaded()
	{
		base.on_prefab_loaded();
		// Every direct child of _tower counts as a launch point, in hierarchy order.
		foreach(Transform tt in _tower)
			guns.Add(tt);
	}
	
	private void spawn_rocket(Vector3 targetPosition)
	{
		// The effect's lifetime argument is the class's projectile speed value.
		AutoDestroyEffect destroy_effect = (AutoDestroyEffect)MonoSingleton<EffectsManager>.Instance.spawn_effect(projectile_path, base_class.projectile_speed);
		
		destroy_effect.cachedTransform.position = gun.position;
		
		RocketLauncherProjectile rocket = destroy_effect.GetComponent<RocketLauncherProjectile>();
		
		rocket.attacker = this;
		rocket.set_target_position(targetPosition);
		rocket.speed = base_class.projectile_speed;
		rocket.damage = base_class.damage;
		rocket.aoe = base_class.attack_aoe;
	}
	
	public override void play_attack_sound()
	{
		MonoSingleton<SoundManager>.Instance.play("attack_rocket_launcher",object_transform.position);
	}

	public override string projectile_path
	{
		get{return "Prefubs/Projectiles/rocket_launch_projectile";}
	}

	public override Transform gun
	{
		get{
			// Each read advances before returning, so reading gun twice skips a barrel. Example:
			// with 3 barrels, reads return index 1, 2, 0, 1.
			gun_index = (gun_index + 1)%guns.Count;
			return guns[gun_index];
		}
	}

	public override float attack_delay 
	{
		get { return 0; }
	}

	public override void play_event(ReplayEvent ev)
	{
		switch(ev.type)
		{
		case ReplayEvent.TYPE_SPAWN_BULLET:
			// The replay position is also stored as _replay_target, and _replay_idle is cleared,
			// so the base replay state knows an attack is under way.
			_replay_idle = false;
			_replay_target = ev.value_v;
			spawn_rocket(ev.value_v);
			break;
		default: base.play_event(ev);
			break;
		}
	}

	protected override Vector2 shadow_style
	{
		get
		{
			return BuildingShadowManager.DEFAULT_SHADOW;
		}
	}
	

	public override Vector3 shadow_size
	{
		get
		{
			return new Vector3(width*Config.CELL_SIZE*1.1f,0,height*Config.CELL_SIZE*1.1f);
		}
	}
	
}
