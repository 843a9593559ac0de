/// <summary>
/// Sets the healer's death and action sounds and takes its gun transform from the
/// CATRigLArmIKTarget node in the prefab.
/// </summary>
public class HumanHealer : HealerUnitBase
{
    public override void play_death_sound()
    {
        MonoSingleton<SoundManager>.Instance.play("medic_death", this.object_transform.position, false);
    }

    public override void play_attack_sound()
    {
        MonoSingleton<SoundManager>.Instance.play("medic_action", this.object_transform.position, false);
    }

    protected override void init_gun()
    {
        this._gun = this._prefab.Find("CATRigLArmIKTarget");
    }
}
