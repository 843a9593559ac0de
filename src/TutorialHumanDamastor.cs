/*
 * Configures a ranged unit with hardcoded child paths for its gun and skill anchor, fixed muzzle
 * flash and projectile prefab paths, and its own attack and death sounds played through
 * SoundManager.
 */
using UnityEngine;

public class TutorialHumanDamastor : RangeUnitBase
{
	protected override void init_gun()
	{
		// This joint path and the skill anchor path must match the prefab's child hierarchy
		// exactly.
		_gun = _prefab.Find("joint1/torso/joint13/joint14/joint15/joint23/gun");
	}
	
	protected override string muzzleflash_prefab
	{
		get
		{ 
			return "Prefubs/Misc/robot_muzzleflash";
		}
	}

	protected override string projecctile_prefab
	{
		get
		{ 
			return "Prefubs/Projectiles/damastor_projectile";
		}
	}
	
	protected override void init_skill_anchor()
	{
		_skill_anchor = _prefab.Find("joint1/torso/joint24/joint25/skill_anchor");
	}

	public override void play_attack_sound()
	{
		MonoSingleton<SoundManager>.Instance.play("damastor_attack",
                                                  object_transform.position);
	}
	
	public override void play_death_sound()
	{
		MonoSingleton<SoundManager>.Instance.play("damastor_death",
                                                  object_transform.position);
	}
}
