/*
 * Applies its effects to a target object only when both it and the caster exist and their mask
 * matches the target bits.
 */
using UnityEngine;

public class StickyBombs : InstantSkill
{
    protected override bool process_skill(object param)
    {
        ObjectBase target = param as ObjectBase;

        if (target && caster_object && (target.object_mask(caster_object.player) & _target) > 0)
        {
            add_effects(target);

            return false;
        }

        return false;
    }
}
