/*
 * Beam turret that shows its attack as a laser stretched from the gun to the target. After the
 * prefab loads, the laser from load_laser is parented to the "gun" child at zero offset. look_at
 * activates the laser, scales its z to the target distance and aims it, and stop_attack hides it
 * again and records a replay event. Subclasses swap the beam by overriding load_laser.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class GallarTurretBase : TurretBase
{
    Transform _laser;
    GameObject _laser_go;

    public GallarTurretBase()
        : base()
    {
    }

    /// <summary>
    /// Only the laser is turned and the base look_at is not called; without a laser nothing
    /// happens.
    /// </summary>
    public override void look_at(ObjectBase target)
    {
        if (_laser)
        {
            _laser.gameObject.SetActive(true);
            float dist = Vector3.Distance(target.model_center, _gun.position);

            Vector3 scale = _laser.localScale;
            scale.z = dist;
            _laser.localScale = scale;

            _laser.LookAt(target.model_center);
        }
    }

    public override void on_prefab_loaded()
    {
        base.on_prefab_loaded();
        // The gun is looked up before the laser is created, because the laser is parented to it.
        _gun = _prefab.Find("gun");
        _laser = load_laser();
        _laser.parent = _gun;
        _laser.localPosition = new Vector3(0, 0, 0);
        _laser_go = _laser.gameObject;

    }

    /// <summary>
    /// The stop event is recorded only when a visible laser is hidden, so repeated stops add no
    /// duplicate replay events.
    /// </summary>
    public override void stop_attack()
    {
        if (_laser_go && _laser_go.activeSelf)
        {
            _laser_go.SetActive(false);
            records_event(new ReplayEvent(ReplayEvent.TYPE_CUSTOM, "stop_attack"));
        }
    }

    public virtual Transform load_laser()
    {
        return ResourcesManager.GetInstatinatedPrefab("Prefubs/Projectiles/gallar_turret_laser").transform;
    }

    public override Vector3 shadow_size
    {
        get
        {
            return new Vector3(width * Config.CELL_SIZE * 0.6f, 0, height * Config.CELL_SIZE);
        }
    }
    public override Vector2 shadow_margin
    {
        get
        {
            return new Vector2(width, -1.5f);
        }
    }
    #region Animations and sounds
    public override void play_attack_sound()
    {
        MonoSingleton<SoundManager>.Instance.play("attack_gallar_laser_turret", object_transform.position, false);
    }
    #endregion
}
