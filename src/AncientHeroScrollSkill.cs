/// <summary>
/// Adds no members to InstantSkill; every behavior of this skill is inherited.
/// </summary>
public class AncientHeroScrollSkill : InstantSkill
{

}
