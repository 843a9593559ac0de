/*
 * Runs a ranged unit that carries a rocket on its rig and launches it through a timed cast.
 * play_cast_animation starts the rocket engine and a 2.7 s timer. FixedUpdate plays the base cast
 * animation just before the timer ends and stops it when the timer ends. While the cast runs, hit
 * adds up damage taken and raises a skill event once the total reaches 7% of maximum hitpoints.
 * detach_rocket hands the rocket object out, and atach_rocket puts it back at its stored pose.
 */
using UnityEngine;

public class HumanGunner : RangeUnitBase
{
    private static float GUNNER_CAST_TIME = 0.05f;
    private GameObject _muzzleflash;
    private Transform _rocket_parent;
    private NuclearRocketProjectile _rocket;
    private Vector3 _default_position;
    private Quaternion _default_rotation;
    private float health_to_stop_animation;
    private float damage_total;
    private bool isRunnedRocket;
    /// <summary>
    /// float.MaxValue means no cast is pending. A positive value is the cast end time before the
    /// base animation starts, and a negative value is that end time after it has started.
    /// </summary>
    private float _casting_timer;

    public HumanGunner()
    {
        this._casting_timer = float.MaxValue;
    }

    protected override void init_gun()
    {
        this._gun = this._prefab.Find("joint9/joint10/joint13/joint14/joint15/joint16");
        this._rocket_parent = this._prefab.Find("joint9");
        this._rocket = this._rocket_parent.Find("rocket").GetComponent<NuclearRocketProjectile>();
        // The rocket's starting local pose is kept so atach_rocket can restore it after a launch.
        this._default_position = this._rocket.transform.localPosition;
        this._default_rotation = this._rocket.transform.localRotation;
        this._muzzleflash = this._gun.Find("muzzleflash").gameObject;
    }

    protected override string projecctile_prefab
    {
        get
        {
            return "Prefubs/Projectiles/bfr_projectile";
        }
    }

    public override Vector3 model_center
    {
        get
        {
            return this.object_transform.position + Vector3.up * 6f;
        }
    }

    public override float attack_delay
    {
        get
        {
            return 0.7f;
        }
    }

    protected override void start_attack_animation()
    {
        base.start_attack_animation();
        this._muzzleflash.SetActive(true);
    }

    protected override float projectile_length
    {
        get
        {
            return 8f;
        }
    }

    public NuclearRocketProjectile detach_rocket()
    {
        this._rocket.cachedTransform.parent = (Transform) null;
        return this._rocket;
    }

    public void atach_rocket()
    {
        this._rocket.cachedTransform.parent = this._rocket_parent;
        this._rocket.cachedTransform.localPosition = this._default_position;
        this._rocket.cachedTransform.localRotation = this._default_rotation;
    }

    public override void play_attack_sound()
    {
        MonoSingleton<SoundManager>.Instance.play("attack_bfr", this.object_transform.position, false);
    }

    public override void play_deploy_sound()
    {
        MonoSingleton<SoundManager>.Instance.play("deploy_human_bfr", this.object_transform.position, false);
    }

    public override void play_death_sound()
    {
        MonoSingleton<SoundManager>.Instance.play("death_human_bfr", this.object_transform.position, false);
    }

    public override void play_cast_animation()
    {
        this.isRunnedRocket = true;
        this.damage_total = 0.0f;
        this.health_to_stop_animation = this.attributes.max_hitpoints.value * 0.07f;
        this.play_idle_animation();
        this._rocket.engine.Play();
        this._casting_timer = Time.time + 2.7f;
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        // Example: a cast at time 10 sets the timer to 12.7. After 12.65 the base cast animation
        // plays and the timer becomes -12.7. From 12.7 on, the base stop runs and the timer
        // returns to MaxValue.
        if ((double) this._casting_timer > 0.0 && (double) this._casting_timer - (double) HumanGunner.GUNNER_CAST_TIME < (double) Time.time)
        {
            base.play_cast_animation();
            this._casting_timer = -this._casting_timer;
        }
        if ((double) Mathf.Abs(this._casting_timer) <= (double) Time.time)
        {
            base.stop_cast_animation();
            this._casting_timer = float.MaxValue;
        }
    }

    public override void stop_cast_animation()
    {
        this.isRunnedRocket = false;
        base.stop_cast_animation();
        this._casting_timer = float.MaxValue;
        // The engine is stopped only while the rocket is still parented, so a detached rocket
        // keeps its engine running.
        if (!(this._rocket.cachedTransform.parent != (Transform) null))
            return;
        this._rocket.engine.Stop();
    }

    public override void hit(HitInfo hit_info)
    {
        base.hit(hit_info);
        if (!this.isRunnedRocket)
            return;
        // With 1000 max hitpoints the limit is 70. Hits of 40 and 35 raise the event on the second
        // hit with a total of 75, and every later hit during the cast raises it again.
        if ((this.damage_total += hit_info.damage) >= this.health_to_stop_animation)
            this.dispatch_skill_event("damage_percent_recieved", (object) this.damage_total);
    }
}
