/// <summary>
/// Fills the description key with the unit name chosen by goals[0], which must be a
/// QuestGoalTactician or the getter throws.
/// </summary>
public class DailyTacticianQuest : DailyQuestBase
{
	public override string quest_description
	{
		get
		{
			QuestGoalTactician questGoalTactician = this.goals[0] as QuestGoalTactician;
			return LanguageManager.get_key(this.base_class.description, new object[]
			{
				questGoalTactician.selected_unit_name
			});
		}
	}
}
