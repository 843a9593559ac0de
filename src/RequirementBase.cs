/// <summary>
/// Base for quest conditions: subclasses parse their constructor data and answer is_met.
/// </summary>
public abstract class RequirementBase 
{
	public QuestBase quest;
	
	public abstract bool is_met { get; }
	
	public RequirementBase(object data)
	{
		
	}
}
