/// <summary>
/// Adds no members to EventQuestBase, so all its behavior is inherited.
/// </summary>
public class Win3Quest : EventQuestBase
{
    
}
