/*
 * After the base effects, plays the nuclear explosion sound at the hit point and shakes the field
 * camera.
 */
using UnityEngine;

public class TutorialBombProjectile : SkillProjectile
{
	protected override void on_goal ()
	{
		base.on_goal();
	    MonoSingleton<SoundManager>.Instance.play("skill_nuclear_explosion", this._last_target_position, false);
	    Config.field_camera.shake(2.3f, 0.01f, 5f);
	}
}
