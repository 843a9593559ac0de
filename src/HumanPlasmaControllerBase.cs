/*
 * A twin-barrel plasma turret. Each attack animation flips _is_left_barrel, and the gun property
 * picks the barrel from that flag, so successive shots alternate between barrels.
 */
using UnityEngine;

public class HumanPlasmaControllerBase : GunTurretBase 
{
	
	bool _is_left_barrel = false;
	Transform _gun2;

	public override void on_prefab_loaded()
	{
		base.on_prefab_loaded();
		// The second barrel is a child of _tower named gun2.
		_gun2 = _tower.Find("gun2");
	}

	public override Transform gun
	{
		get{ 
			// Returns _gun2 while the flag is false and _gun while it is true. stop_attack resets
			// the flag to false.
			return !_is_left_barrel ? _gun2 : _gun;
		}
	}

	public override float attack_delay 
	{
		get { return 0; }
	}

	protected override void start_attack_animation()
	{
		base.start_attack_animation();
		_is_left_barrel = !_is_left_barrel;
	}

	public override void stop_attack ()
	{
		base.stop_attack ();
		_is_left_barrel = false;
	}

	public override string projectile_path { get { return "Prefubs/Projectiles/human_plasma_projectile"; } }

	public override void play_attack_sound()
	{
		MonoSingleton<SoundManager>.Instance.play("attack_plasma_turret", object_transform.position);
	}

	public override void play_event(ReplayEvent ev)
	{
		switch(ev.type)
		{
		case ReplayEvent.TYPE_ATTACK_SOUND:
		{
			// A replayed attack sound event also runs start_attack_animation, so the barrel
			// alternates in replays too, before the base handles the event.
			start_attack_animation();
		}
		break;
		}
		base.play_event(ev);
	}
}
