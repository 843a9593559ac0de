/// <summary>
/// Adds no members to QuestBase, so every quest behavior is inherited.
/// </summary>
public class UpgradeBranch63Quest : QuestBase
{

}
