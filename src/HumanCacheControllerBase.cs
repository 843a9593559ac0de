/*
 * A stash whose prefab update ignores the fill percent and only spawns a collect effect, five
 * units up, when animation is requested.
 */
using UnityEngine;

public class HumanCacheControllerBase : StashBase 
{

	protected override void update_prefab(float percents, bool play_animation = false)
	{
		if (play_animation) {
			AutoDestroyEffect ef = (AutoDestroyEffect)MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Misc/Particles/HumanExtractorCollect",1.0f);
			ef.cachedTransform.position = object_transform.position + Vector3.up*5.0f;
		}
	}

}
