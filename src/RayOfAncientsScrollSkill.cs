/*
 * Instant skill that, at each target position, plays a 0.8 second effect and the "ancient_ray"
 * sound and shakes the field camera.
 */
using UnityEngine;
using System.Collections.Generic;

public class RayOfAncientsScrollSkill : InstantSkill
{

	protected override void spawn_effect(ObjectBase obj, float duration)
	{
		// The object overload forwards the object's position, so object and point targets produce
		// the same visuals.
		spawn_effect(obj.object_transform.position, duration);
	}
	
	protected override void spawn_effect(Vector3 target, float duration)
	{
		AutoDestroyEffect effect = MonoSingleton<EffectsManager>.Instance.spawn_effect(
            _effect_prefab_path, 
            0.8f);
        effect.cachedTransform.position = target;
		MonoSingleton<SoundManager>.Instance.play("ancient_ray", target, false);
		Config.field_camera.shake(1f, 0.01f, 5f);
	}

	public override void fake_use(List<Vector3> targets)
	{
		// fake_use spawns the effect at every given position without calling the base version.
		for (var i = 0; i < targets.Count; i++)
		{
			spawn_effect(targets[i], 0f);
		}
	}
	
	public override void show_cant_use_here_text()
	{
		Config.gui_manager.spawn_error_text(LanguageManager.get_key("ray_of_ancients_scroll_error"));
	}
}
