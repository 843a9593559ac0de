/*
 * Spawns a 2-second effect at the caster's position as its custom effect, and always forces use of
 * the skill through the base class.
 */
using UnityEngine;

public class FlameOfAncientsScrollSkill : InstantSkill
{
    protected override void play_custom_effect()
    {
        AutoDestroyEffect tme = MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Skills/flame_of_ancients_effect", 2f);
        tme.cachedTransform.position = caster_object.transform.position;
    }

    public override bool use_skill(bool force = false)
    {
        // The caller's force argument is ignored; true is always passed to the base.
        return base.use_skill(true);
    }
}
