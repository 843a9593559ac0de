/*
 * Electric gun turret that uses ElecTurretAI and shows each shot as a stretched beam effect. When
 * an attack starts, a recharge particle is attached to the gun. Each shot spawns the muzzle effect
 * at the gun, stretches its z to the distance to the target and aims it, then hands off to the
 * base bullet spawn with INSTA_LASER damage.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class ElecTurretBase : GunTurretBase
{
    public ElecTurretBase()
        : base()
    {
    }

    protected override void init_ai()
    {
        _ai = new ElecTurretAI(this);
    }

    #region Animations and sounds
    public override void play_attack_sound()
    {
        MonoSingleton<SoundManager>.Instance.play("attack_elec", object_transform.position, false);
    }

    protected override void start_attack_animation()
    {
        // The recharge effect is parented to the gun at zero local offset so it follows the
        // barrel.
        AutoDestroyEffect skot  =MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Misc/Particles/SkotRecharge", 0.8f);
        skot.cachedTransform.parent = gun.transform;
        skot.cachedTransform.localPosition = Vector3.zero;
    }
    #endregion

    protected override ProjectileBase spawn_bullet(ObjectBase target, Vector3 fake_target, DamageType dt)
    {
        Vector3 tg_center = target ? target.model_center : fake_target;

        //Animation of spawning effect
        AutoDestroyEffect eff = MonoSingleton<EffectsManager>.Instance.spawn_effect(muzzle_path, muzzle_destroy_time);

        float z_scale = Vector3.Distance(tg_center, gun.position);
        // A random sign mirrors the effect along x half the time.
        float x = Random.value < 0.5 ? 1 : -1;
        Vector3 scale = eff.cachedTransform.localScale;
        scale.x *= x;
        scale.z = z_scale;
        eff.cachedTransform.localScale = scale;

        eff.cachedTransform.position = gun.position;
        eff.cachedTransform.LookAt(tg_center);
        // The base call gets the real target, a zero fake target and always INSTA_LASER damage,
        // whatever dt was passed in.
        return base.spawn_bullet(target, Vector3.zero, DamageType.INSTA_LASER);
    }
}
