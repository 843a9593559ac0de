/*
 * Makes a unit that blows itself up when it attacks. attack schedules one shot per cycle.
 * spawn_bullet then plays the explosion, records it for replay and kills the unit before spawning
 * the base projectile. play_event repeats the explosion when a replay reaches that record.
 */
using UnityEngine;

public class HumanBomber : MeleeUnitBase
{
    protected override ProjectileBase spawn_bullet(ObjectBase target)
    {
        this.play_effect();
        // play_event matches on type 6 with value "explode", so the recorder and the player must
        // change together.
        this.records_event(new ReplayEvent((sbyte) 6, (object) "explode"));
        this.suicide();
        return base.spawn_bullet(target);
    }

    private void play_effect()
    {
        MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Misc/Particles/medium_explosion", 5f).cachedTransform.position = this.object_transform.position;
        MonoSingleton<SoundManager>.Instance.play("bomb_attack", this.object_transform.position, false);
    }

    public override void die(ObjectBase killer)
    {
        base.die(killer);
        // A self-kill from suicide destroys the object at once, while any other killer only
        // triggers the death sound.
        if (killer == this)
            this.destroy();
        else
            MonoSingleton<SoundManager>.Instance.play("bomb_death", this.object_transform.position, false);
    }

    public override void play_event(ReplayEvent ev)
    {
        if ((int) ev.type == 6 && ev.value_s == "explode")
            this.play_effect();
        base.play_event(ev);
    }

    protected override void add_ai()
    {
        if (Config.is_player_user())
            return;
        if (this.side == Config.SIDE_ATTACKER)
            this._ai = new BombAI(this);
        else
        {
            this._ai = new UnitAI(this);
            this._use_teleport = true;
        }
    }

    public override void attack(ObjectBase target)
    {
        // No attack happens with zero base damage or while a skill is active.
        if ((double) this.attributes.damage.base_value == 0.0 || this._active_skill != null)
            return;
        if ((double) this._fire_timer <= (double) Time.time)
        {
            if (this.dispatch_skill_event("start_attack", (object) null))
            {
                this.on_skill_used();
                return;
            }
            // With attack_rate 2, the shot comes 0.5 s from now and the next cycle may start 1.0 s
            // from now.
            this._bullet_timer = Time.time + 1f / this.attributes.attack_rate.value;
            this._fire_timer = this._bullet_timer + 0.5f;
            this._attack_sound_timer = Time.time + this.attack_sound_delay / this.attributes.attack_rate.value;
        }
        if ((double) this._bullet_timer <= (double) Time.time)
        {
            // Setting the timer to infinity stops the shot repeating until the next cycle sets it
            // again.
            this._bullet_timer = float.PositiveInfinity;
            if ((Object) target != (Object) null)
            {
                this.records_event(new ReplayEvent((sbyte) 10, (object) target.object_transform.position));
                this.spawn_bullet(target);
            }
        }
        this.look_at(target);
    }
}
