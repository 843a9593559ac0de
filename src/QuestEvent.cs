/// <summary>
/// Event that ties a QuestBaseclass to a type string. Each of the four constants here contains
/// "tutorial". clone gives the copy the same quest reference, and ToString reads quest.name, so
/// quest must be set.
/// </summary>
public class QuestEvent : SimpleEvent
{
	public QuestEvent(string type, QuestBaseclass quest) : base(type)
	{
		this.quest = quest;
	}

	public override SimpleEvent clone()
	{
		return new QuestEvent(this.type, this.quest);
	}

	public override string ToString()
	{
		return string.Format("[{0}] {1} {2}", "QuestEvent", this.type, this.quest.name);
	}

	public const string PVE3_TUTORIAL = "pve3_tutorial_start";

	public const string TUTORIAL_PVP_TASK = "tutorial_pvp_task";

	public const string TUTORIAL_CAMP_UPGRADE = "tutorial_camp_upgrade";

	public const string SHOCKERS_PRODUCE_TUTORIAL = "shokers_produce_tutorial_start";

	public QuestBaseclass quest;
}
