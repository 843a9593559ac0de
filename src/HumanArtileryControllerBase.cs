/*
 * A gun turret that differs from its base only in the projectile prefab path and the attack sound
 * it plays.
 */
using UnityEngine;

public class HumanArtileryControllerBase : GunTurretBase 
{
	GameObject circle;

	public override string projectile_path{
		get{return "Prefubs/Projectiles/human_artillery_projectile";}
	}

	public override void play_attack_sound()
	{
		MonoSingleton<SoundManager>.Instance.play("attack_artillery_turret",object_transform.position);
	}

}
