/*
 * Turret with a rotating tower and idle behaviour. After the prefab loads it finds the "tower"
 * child and the "gun" under it. Once the idle timer passes, Update swings the tower at a random
 * speed for a few seconds and then picks a new idle period. It stops idling once the AI has a
 * target. In replay, a spawn-bullet event switches the turret from idling to turning toward the
 * recorded target.
 */
using UnityEngine;

public class GunTurretBase : TurretBase
{
    protected Transform _tower;

    public GunTurretBase()
        : base()
    {
    }

    #region Ai vars
    /// <summary>
    /// Time.time at which the next idle swing starts.
    /// </summary>
    private float _idle_timer;
    /// <summary>
    /// Seconds of the current swing still left.
    /// </summary>
    private float _rotate_timer;
    /// <summary>
    /// Swing speed in degrees per second, between -50 and 50.
    /// </summary>
    private float _rotate_val;

    protected Vector3 _replay_target;
    protected bool _replay_idle = true;
    #endregion


    #region Ai
    public override void on_init()
    {
        base.on_init();
        random_rotation();
    }

    private void random_rotation()
    {
        // The next swing starts 7–10 s from now, lasts 3–5 s and runs at -50..50 degrees per
        // second; for example, 4 s at 30 turns the tower 120 degrees.
        _idle_timer = Time.time + Random.Range(7f, 10f);
        _rotate_timer = Random.Range(3f, 5f);
        _rotate_val = Random.Range(-50f, 50f);
    }
    #endregion


    public override void look_at(Vector3 targetPosition)
    {
        if (!_tower)
            return;

        Vector3 target_dir = targetPosition - _tower.position;
        // Zeroing y keeps the tower turning only around its vertical axis.
        target_dir.y = 0;
        Quaternion rotation = Quaternion.LookRotation(target_dir);
        // A Slerp factor of fixedDeltaTime × 15 closes, for example, 0.02 × 15 = 30% of the
        // remaining angle per call.
        _tower.rotation = Quaternion.Slerp(_tower.rotation, rotation, Time.fixedDeltaTime * 15f);
    }

    public override void look_at(ObjectBase target)
    {
        look_at(target.object_transform.position);
    }

    public override void on_prefab_loaded()
    {
        base.on_prefab_loaded();
        _tower = _prefab.Find("tower");

        if (_tower)
        {
            _gun = _tower.Find("gun");
        }
    }

    void Update()
    {
        if (is_dead || !_tower || is_bashed)
            return;

        if (!is_upgrading && _replay_idle && Time.time > _idle_timer)
        {
            if (_rotate_timer > 0)
            {
                _tower.Rotate(0, _rotate_val * Time.deltaTime, 0);
                _rotate_timer -= Time.deltaTime;
            }
            else
            {
                if (_ai != null && _ai.have_target())
                {
                    // A timer of float.MaxValue stops idle swings until random_rotation runs
                    // again.
                    _idle_timer = float.MaxValue;
                    return;
                }

                random_rotation();
            }
        }
        else if (!_replay_idle)
        {
            look_at(_replay_target);
        }
    }

    public override void update_position()
    {
        base.update_position();

        // The whole prefab is turned to face Vector3.left after every position update.
        if (_prefab)
            _prefab.rotation = Quaternion.LookRotation(Vector3.left);
    }

    #region Animations and sounds
    public override void play_attack_sound()
    {
        MonoSingleton<SoundManager>.Instance.play("attack_gun_turret", object_transform.position, false);
    }
    #endregion

    /// <summary>
    /// A replayed bullet spawn stores its target and clears _replay_idle, so Update aims the tower
    /// there instead of idling.
    /// </summary>
    public override void play_event(ReplayEvent ev)
    {
        switch (ev.type)
        {
            case ReplayEvent.TYPE_SPAWN_BULLET:
                _replay_idle = false;
                _replay_target = ev.value_v;
                break;

        }

        base.play_event(ev);
    }
}
