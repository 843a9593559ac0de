/// <summary>
/// Adds no members; all behaviour is inherited from AuraSkill.
/// </summary>
public class DestroyerScrollSkill : AuraSkill
{
}
