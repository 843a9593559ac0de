/// <summary>
/// Aura skill with no behaviour of its own beyond AuraSkill.
/// </summary>
public class RestoringScrollSkill : AuraSkill
{
}
