/*
 * A turret that fires one shot at each target in a list, skipping any target within 8 units of a
 * target already shot, so a tight group draws a single shot. attack(list) stores the list and then
 * calls the base attack with the turret itself, and the base attack leads to spawn_bullet. Each
 * shot records replay event 10 with the target's position, and play_event replays it as an
 * untargeted shot at that point.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProtonGeneratorBase : TurretBase
{
    private List<ObjectBase> _targets = new List<ObjectBase>();
    
    protected override void init_ai()
    {
        _ai = new ProtonGeneratorAI(this);
    }

    public virtual void attack(List<ObjectBase> targets)
    {
        // The list must be stored before base.attack runs, because spawn_bullet reads _targets.
        _targets = targets;
        base.attack(this);
    }
    
    protected override ProjectileBase spawn_bullet(ObjectBase target, Vector3 fake_target, DamageType dt = DamageType.NORMAL)
    {
        // This is a squared radius compared with sqrMagnitude, which avoids a square root; for
        // example, two targets 5 apart give 25 < 64, so the second is skipped.
        float clump_radius2 = 8 * 8;
        List<Vector3> hit_positions = new List<Vector3>();
        for (int i = 0; i < _targets.Count; i++)
        {
            // Targets whose transform no longer exists are skipped and not counted as hit
            // positions.
            if (!_targets[i].object_transform)
                continue;
            
            bool skiped = false;
            for (int j = 0; j < hit_positions.Count; j++)
            {
                if ((hit_positions[j] - _targets[i].object_transform.position).sqrMagnitude < clump_radius2)
                {
                    skiped = true;
                    break;
                }
            }

            if (skiped)
                continue;
            
            base.spawn_bullet(_targets[i], fake_target, dt);
            records_event(new ReplayEvent((sbyte)10, _targets[i].transform.position));
            hit_positions.Add(_targets[i].object_transform.position);
        }
        // Returns null rather than any of the projectiles it spawned, so callers never get a
        // projectile object from this turret.
        return null;
    }

    public override string projectile_path
    {
        get{ return "Prefubs/Projectiles/test_projectile";}
    }

    public override void play_event(ReplayEvent ev)
    {
        switch(ev.type)
        {
            case 7:
                play_attack_sound();
                break;
            case 10:
                // In replay there is no live target, so the shot goes to the recorded position as
                // a fake target.
                base.spawn_bullet(null, ev.value_v);
                break;
            default:
                base.play_event(ev);
                break;
        }
        
    }

    public override void play_attack_sound()
    {
        SoundManager.Instance.play("proton", object_transform.position, false);
    }

    public override void on_prefab_loaded()
    {
        base.on_prefab_loaded();
        _gun = _prefab.Find("gun");
    }
}
