/*
 * Gives a melee unit its own death, attack and deploy sounds, and each override plays a named clip
 * through the SoundManager singleton at the unit's current transform position.
 */
using UnityEngine;

public class HumanShoker : MeleeUnitBase
{
	public override void play_death_sound()
	{
		MonoSingleton<SoundManager>.Instance.play("shoker_death",
                                                  object_transform.position);
	}

	public override void play_attack_sound()
	{
		MonoSingleton<SoundManager>.Instance.play("shoker_attack",
                                                  object_transform.position);
	}

	public override void play_deploy_sound()
	{
		MonoSingleton<SoundManager>.Instance.play("deploy_human_shoker",
                                                  object_transform.position);
	}
}
