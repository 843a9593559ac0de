/*
 * Instant mind control: a valid unit is moved to the caster's player and counted as both an army
 * gain and a kill, with a short shrinking visual shown over it.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class SkillEffectSetAlly : SkillEffectBase<SkillEffectSetAlly> {
    private Tweener foo;

    public SkillEffectSetAlly(Hashtable data) : base(data) {
        this.is_instant = true;
    }

    public SkillEffectSetAlly() {
        this.is_instant = true;
    }

    public override void process_instant_effect(ObjectBase obj) {
        // Order matters here. The unit is taken out of every list before its player changes and is
        // then added to the object manager again, and its AI is reset for its new side. The cast
        // to UnitBase requires obj to be a unit.
        if (is_valid_target(obj)) {
            spawn_effect(obj);
            obj.RemoveItemFromAllLists();
            obj.player = skill.caster_object.player;
            Config.object_manager.add(obj);
            ((UnitBase)obj).reset_ai();
            MonoSingleton<AttackManager>.Instance.army_count += 1;
            MonoSingleton<AttackManager>.Instance.kills += 1;
        }
    }

    public override bool is_valid_target(ObjectBase obj) {
        // On top of the base mask and duplicate checks, heroes, dead objects and invisible objects
        // are never converted.
        return base.is_valid_target(obj) && obj.base_class.tag != "hero" && !obj.is_dead && !obj.is_invisible;
    }

    private void spawn_effect(ObjectBase obj)
    {
        // The effect lives 2 seconds, which matches the two tweens played back to back by the
        // sequence: scale to (6, 0, 6) over 0.5 seconds, then down to zero over 1.5 seconds.
        var _ef = MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Skills/mind_control", 2f);

        var _pos = obj.object_transform.position;

        // The visual is placed at height 5 over the unit's position.
        _pos.y = 5;

        _ef.cachedTransform.position = _pos;

        var _rotator = _ef.cachedGameObject.AddComponent<Rotator>();

        _rotator.angle = new Vector3(0, 180, 0);

        var _tween_parms = new TweenParms();
        var seq = new Sequence();

        #region grow
        _tween_parms.Prop("localScale", new Vector3(6, 0, 6));
        _tween_parms.Ease(EaseType.Linear);
        var grow_tweener = HOTween.To(_ef.cachedTransform, 0.5f, _tween_parms);
        #endregion

        #region descend
        _tween_parms.Ease(EaseType.EaseInOutQuart);
        _tween_parms.Prop("localScale", Vector3.zero);
        var descend_tweener = HOTween.To(_ef.cachedTransform, 1.5f, _tween_parms);
        #endregion

        seq.Append(grow_tweener);
        seq.Append(descend_tweener);
        seq.Play();
    }
}
