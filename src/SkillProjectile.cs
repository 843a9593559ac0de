/*
 * On hit, applies each skill effect to the targets SkillBase.get_targets_for_effect picks around
 * the target and its last position. It then spawns the optional hit effect there.
 */
using UnityEngine;

public class SkillProjectile : ProjectileBase
{
	public ISkillEffect[] effects;
	
	protected override void on_goal ()
	{
        if (effects != null)
        {
            for (int i = 0; i < effects.Length; i++)
            {
                // The target sequence is turned into an array before any effects are added.
                ObjectBase[] list = System.Linq.Enumerable.ToArray(SkillBase.get_targets_for_effect(effects[i], _target, _last_target_position));
                foreach (ObjectBase ob in list)
                {
                    // Instant effects are shared; other effects get a make_copy per target so each
                    // target holds its own instance.
                    if (effects[i].is_instant)
						ob.add_effect(effects[i]);
					else
						ob.add_effect(effects[i].make_copy());
                }
            }
        }

        if (!string.IsNullOrEmpty(hit_effect))
        {
            AutoDestroyEffect eff = MonoSingleton<EffectsManager>.Instance.spawn_effect(hit_effect, this.hit_effect_timer);
            eff.cachedTransform.position = this._last_target_position;
        }
	}
}
