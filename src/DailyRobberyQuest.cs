/// <summary>
/// Shows goal_count as the completion counter, formatted by StringHelper.format_cost with a space
/// separator.
/// </summary>
public class DailyRobberyQuest : DailyQuestBase
{
	public override string completion_counter
	{
		get
		{
			return StringHelper.format_cost((ulong)((long)this.goal_count), " ");
		}
	}
}
