/// <summary>
/// Quest base whose goal requirement check always returns false.
/// </summary>
public class EventQuestBase : QuestBase
{
    public override bool check_quest_goals_requirements()
    {
        return false;
    }
}
