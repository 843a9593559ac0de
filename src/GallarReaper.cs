/*
 * Melee unit that uses SummonObjectAttributes, turns its skills off in replay mode and plays
 * "skill_steal" as its attack sound.
 */
using UnityEngine;

public class GallarReaper : MeleeUnitBase {
    public override int level {
        get {
            // The level is read from a user's hq_level on every get: app_user when _player is 0,
            // current_user for any other player.
            return _player == 0 ? Config.app_user.hq_level : Config.current_user.hq_level;
        }
        set {
            _level = value;
        }
    }

    protected override void init_attributes() {
        attributes = new SummonObjectAttributes();
    }

    protected override bool disable_skills { get { return Config.mode == StageMode.MODE_REPLAY; } }

    public override void play_attack_sound() {
        MonoSingleton<SoundManager>.Instance.play("skill_steal", object_transform.position);
    }
}
