/// <summary>
/// Event reporting progress toward quest goals as a target with count, level and inc_type. These
/// default to 1, 0 and "add", so new QuestGoalEvent(t, "x") carries count 1 and level 0. clone
/// copies all five values.
/// </summary>
public class QuestGoalEvent : SimpleEvent
{
	public QuestGoalEvent(string type, string target, int count = 1, int level = 0, string inc_type = "add")
	{
		this.type = type;
		this.target = target;
		this.count = count;
		this.level = level;
		this.inc_type = inc_type;
	}

	public override SimpleEvent clone()
	{
		return new QuestGoalEvent(this.type, this.target, this.count, this.level, this.inc_type);
	}

	public override string ToString()
	{
		return string.Format("[{0}] {1} {2} {3} {4}", new object[]
		{
			"QuestGoalEvent",
			this.type,
			this.target,
			this.count,
			this.level,
			this.inc_type
		});
	}

	public string target;

	public int count;

	public int level;

	public string inc_type;
}
