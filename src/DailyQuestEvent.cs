/// <summary>
/// Event that ties a daily quest to one of three type strings. clone hands the same quest reference
/// to the copy, and ToString reads quest.base_class.name, so quest must be non-null when the event
/// is printed.
/// </summary>
public class DailyQuestEvent : SimpleEvent
{
	public DailyQuestEvent(string type, DailyQuestBase quest) : base(type)
	{
		this.quest = quest;
	}

	public override SimpleEvent clone()
	{
		return new DailyQuestEvent(this.type, this.quest);
	}

	public override string ToString()
	{
		return string.Format("[{0}] {1} {2}", "DailyQuestEvent", this.type, this.quest.base_class.name);
	}

	public const string DAILY_QUEST_ACCEPTED = "daily_quest_accepted";

	public const string DAILY_QUESTS_RESETED = "daily_quests_reseted";

	public const string DAILY_QUEST_REPLACED = "daily_quest_replaced";

	public DailyQuestBase quest;
}
