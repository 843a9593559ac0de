/// <summary>
/// Configures a ranged unit. Its gun and skill anchor are found by fixed joint paths inside the
/// prefab, and its muzzle flash and projectile come from resource paths. Attack and death play
/// named sounds at the unit's position. Renaming joints in the model makes the Find lookups return
/// null.
/// </summary>
public class HumanDamastor : RangeUnitBase
{
    protected override void init_gun()
    {
        this._gun = this._prefab.Find("joint1/torso/joint13/joint14/joint15/joint23/gun");
    }

    protected override string muzzleflash_prefab
    {
        get
        {
            return "Prefubs/Misc/robot_muzzleflash";
        }
    }

    protected override string projecctile_prefab
    {
        get
        {
            return "Prefubs/Projectiles/damastor_projectile";
        }
    }

    protected override void init_skill_anchor()
    {
        this._skill_anchor = this._prefab.Find("joint1/torso/joint24/joint25/skill_anchor");
    }

    public override void play_attack_sound()
    {
        MonoSingleton<SoundManager>.Instance.play("damastor_attack", this.object_transform.position, false);
    }

    public override void play_death_sound()
    {
        MonoSingleton<SoundManager>.Instance.play("damastor_death", this.object_transform.position, false);
    }
}
