/// <summary>
/// Adds no members to GrenadeSkill, so every behavior of this skill is inherited.
/// </summary>
public class AOESilenceGrenade : GrenadeSkill
{
}
