/// <summary>
/// Keys of the daily quest tables and requests.
/// </summary>
public static class TableKeys
{
	public const string QUEST_GROUP = "quest_group";
	public const string DB_ID = "db_id";
	public const string QUESTS = "quests";
	public const string COMPLITED = "complited";
	public const string REWARD = "reward";
	public const string OLD_QUEST_ID = "old_quest_id";
}
