/*
 * Configures a ranged unit by overriding base hooks. The gun lookup path comes from base_class
 * parameters, while the projectile prefab, a projectile length of 10 and an attack delay of 0.28
 * are fixed values.
 */
using UnityEngine;

public class HumanSniper : RangeUnitBase
{
	private GameObject _laser_muzzle;

	protected override void init_gun()
	{
		// Unlike the other values in this class, this child path is read at runtime instead of
		// being hardcoded.
		_gun = _prefab.Find(base_class.get_param<string>("_gun_prefab_path"));
	}

	public override void play_death_sound()
	{
		MonoSingleton<SoundManager>.Instance.play("sniper_death",
                                                  object_transform.position);
	}

	protected override string projecctile_prefab
	{
		get
		{ 
			return "Prefubs/Projectiles/sniper_projectile";
		}
	}

	protected override float projectile_length
	{
		get
		{ 
			return 10.0f;
		}
	}

	public override void play_attack_sound()
	{
		MonoSingleton<SoundManager>.Instance.play("sniper_attack",
                                                  object_transform.position);
	}

	public override float attack_delay
	{
		get
		{ 
			return 0.28f;
		}
	}
}
