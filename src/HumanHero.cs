/*
 * Gives a hero unit a 0.6 s attack delay with its attack sound at 0.4 s, and picks one of three
 * attack sounds.
 */
using UnityEngine;

public class HumanHero : HeroBase
{
    public override float attack_delay
    {
        get
        {
            return 0.6f;
        }
    }

    public override float attack_sound_delay
    {
        get
        {
            return 0.4f;
        }
    }

    public override void play_attack_sound()
    {
        // frameCount % 3 + 1 yields 1, 2 or 3, so frame 7 plays sound number 2.
        int num = Time.frameCount % 3 + 1;
        MonoSingleton<SoundManager>.Instance.play("attack_human_hero_" + (object) num, this.object_transform.position, false);
    }

    public override void play_deploy_sound()
    {
        MonoSingleton<SoundManager>.Instance.play("deploy_human_hero", this.object_transform.position, false);
    }

    public override void play_death_sound()
    {
        MonoSingleton<SoundManager>.Instance.play("death_human_hero", this.object_transform.position, false);
    }
}
