/// <summary>
/// Daily quest with no members of its own; behaviour comes from DailyQuestBase.
/// </summary>
public class DailyVeteranQuest : DailyQuestBase
{
}
