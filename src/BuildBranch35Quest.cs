/// <summary>
/// Quest with no members of its own; behaviour comes from QuestBase.
/// </summary>
public class BuildBranch35Quest : QuestBase
{
}
