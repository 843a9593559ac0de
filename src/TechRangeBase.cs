/*
 * A ranged unit with a rotating tower. The gun is looked up under "tower", and the tower becomes
 * the look object when it exists. In replay mode, Update aims the tower at the position from the
 * last event 10 and centers it again after event 1. Death spawns an explosion at the gun, or at
 * the body if there is no gun, and then destroys the unit.
 */
using UnityEngine;

public class TechRangeBase : RangeUnitBase
{
    protected Transform _tower;

    protected override void init_gun()
    {
        _tower = _prefab.Find("tower");
        if (_tower)
            _gun = _tower.Find("gun");
    }

    protected override void center_tower()
    {
        look_at(this);
    }

    protected override void init_skill_anchor()
    {
        _skill_anchor = _gun;
    }

    public override Transform look_object
    {
        get{ return _tower ? _tower : object_transform;}
    }

    protected override Vector3 bullet_inital_position
    {
        // Unlike the base property, this has no model_center fallback, so the tower and its gun
        // must both be found.
        get { return _gun.position; }
    }

    private Vector3 _replay_target;
    
    void Update()
    {
        if (_replay_mode)
        {
            // A zero vector marks "no replay target", which event 1 sets.
            if (_replay_target != Vector3.zero)
            {
                look_at(_replay_target);
            }
            else
            {
                center_tower();
            }
        }
    }
    
    protected override void process_dead()
    {
        var effect = EffectsManager.Instance.spawn_effect("Prefubs/Misc/explosion", 3);
        effect.cachedTransform.position = _gun ? _gun.position : object_transform.position;
        destroy();
    }

    public override void play_event(ReplayEvent ev)
    {
        base.play_event(ev);
        switch (ev.type)
        {
            case 10:
                _replay_target = ev.value_v;
                break;
            case 1:
                _replay_target = Vector3.zero;
                break;
        }
    }
}
