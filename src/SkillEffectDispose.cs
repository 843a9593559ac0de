/*
 * Instant dispel effect. It picks which side of effects to strip by whether the object belongs to
 * the caster's player, and it accepts a target only when there is something to remove.
 */
using UnityEngine;

public class SkillEffectDispose : SkillEffectBase<SkillEffectDispose> {
    public SkillEffectDispose() {
        is_instant = true;
    }

    public override void process_instant_effect(ObjectBase obj) {
        var positive = caster_player != obj.player;
        // Dispellable positive effects are removed from enemies, dispellable negative ones from allies.
        foreach (var buff in obj.effects()) {
            if (buff.can_be_dispell && (buff.is_positive == positive)) {
                obj.remove_effect(buff);
            }
        }
    }

    /// <summary>
    /// A target qualifies only if process_instant_effect would remove at least one of its effects,
    /// so casting on an object with nothing dispellable is refused.
    /// </summary>
    public override bool is_valid_target(ObjectBase obj) {
        if (obj == null)
            return false;

        var positive = caster_player != obj.player;
        foreach (var buff in obj.effects()) {
            if (buff.can_be_dispell && (buff.is_positive == positive)) {
                return true;
            }
        }

        return false;
    }
}
