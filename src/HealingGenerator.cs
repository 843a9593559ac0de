/*
 * Simulated use ignores the targets list and applies every effect to the caster, copying each
 * effect that is not instant.
 */
using UnityEngine;
using System.Collections.Generic;

public class HealingGenerator : InstantSkill
{
    public override void fake_use(List<Vector3> targets)
    {
        if (_effects != null)
        {
            for (int i = 0; i < _effects.Length; ++i)
            {
                // Instant effects are added as they are; other effects are added as a make_copy
                // result rather than the shared instance. Nothing is added when _effects is null.
                if (_effects[i].is_instant)
                    caster_object.add_effect(_effects[i]);
                else
                    caster_object.add_effect(_effects[i].make_copy());
            }
        }
    }
}
