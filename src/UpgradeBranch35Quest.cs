/// <summary>
/// Declares no members of its own; all behavior comes from QuestBase.
/// </summary>
public class UpgradeBranch35Quest : QuestBase
{

}
