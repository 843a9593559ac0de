/*
 * Ties a ranged unit's fire particle effect to its animations. init_gun finds the effect on the
 * arm rig by a fixed path, and the attack animation starts it. stop_attack returns to idle and
 * stops it. During replay, animation type 2 starts it and any other type stops it.
 */
using UnityEngine;

public class HumanChemist : RangeUnitBase
{
    private ParticleSystem _fire;

    protected override void init_gun()
    {
        this._fire = this._prefab.Find("sprayer_Rig_Root/Spray_Spine2/Spray_Spine3/Spray_R_Arm1/Spray_R_Arm2/Spray_R_Arm3/Spray_R_Arm4/Spray_R_Arm5/fire").particleSystem;
    }

    protected override void start_attack_animation()
    {
        this._animation_controler.play_attack(0.25f);
        // Play is called only when the effect is not already running, since this runs on every
        // attack animation start.
        if (this._fire.isPlaying)
            return;
        this._fire.Play();
    }

    public override void stop_attack()
    {
        this._animation_controler.play_idle();
        this._fire.Stop();
    }

    public override void play_death_sound()
    {
        MonoSingleton<SoundManager>.Instance.play("himik_death", this.object_transform.position, false);
    }

    public override void play_attack_sound()
    {
        MonoSingleton<SoundManager>.Instance.play("himik_attack", this.object_transform.position, false);
    }

    protected override void play_replay_animation(ReplayEvent ev)
    {
        base.play_replay_animation(ev);
        switch (ev.value_anim.type)
        {
            case 2:
                this._fire.Play();
                break;
            default:
                this._fire.Stop();
                break;
        }
    }
}
