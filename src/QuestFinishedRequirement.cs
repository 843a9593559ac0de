/// <summary>
/// Met when no quest class name was given; otherwise it resolves that quest class and checks
/// whether the quest with its class_id is finished.
/// </summary>
public class QuestFinishedRequirement : RequirementBase
{
	private string quest_class_name;
	
	public QuestFinishedRequirement(object quest_class_name) : base(quest_class_name)
	{
		this.quest_class_name = quest_class_name as string;
	}
		
	public override bool is_met
	{
		get { 
			if(string.IsNullOrEmpty(quest_class_name))
			{
				return true;
			}
			
			QuestBaseclass bc = QuestBaseclass.class_baseclass_from_name(quest_class_name);
		
			return QuestManager.is_quest_finished(bc.class_id);
		}
	}
}
