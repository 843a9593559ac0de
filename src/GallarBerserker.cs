/*
 * Melee unit that replaces its death and attack sounds, playing each through SoundManager at the
 * unit's current position.
 */
using UnityEngine;

public class GallarBerserker : MeleeUnitBase {
    public override void play_death_sound() {
        MonoSingleton<SoundManager>.Instance.play("death_human_shocker_2", object_transform.position);
    }

    public override void play_attack_sound() {
        MonoSingleton<SoundManager>.Instance.play("attack_gallar_warrior", object_transform.position);
    }
}
