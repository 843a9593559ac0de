/*
 * Base for daily quest goals: it keeps description metadata from its construction data, adds the
 * owning quest's db_id to progress data, and builds a localized description.
 */
using System.Collections;

public abstract class DailyQuestGoalBase : QuestGoalBase
{

    protected Hashtable _description_data;

    public DailyQuestGoalBase(Hashtable data) : base(data)
    {
        // If this key is absent, _description_data stays null and the description_data getter will
        // throw.
        if (data.ContainsKey("description_data"))
        {
            _description_data = (data["description_data"] as Hashtable);
        }
    }

    public DailyQuestGoalBase()
    {
    }

    public int difficutly
    {
        get
        {
            // Returns 0 when the owning quest is not a DailyQuestBase.
            return (quest as DailyQuestBase) != null ? (quest as DailyQuestBase).difficulty : 0;
        }
    }

    public override Hashtable get_quest_inc_data(SimpleEvent e)
    {
        Hashtable result = base.get_quest_inc_data(e);
        // Unlike difficutly, this assumes the quest is a DailyQuestBase.
        result["db_id"] = (quest as DailyQuestBase).db_id;
        return result;
    }

    /// <summary>
    /// Subclasses add keys here, and DailyQuestBase.start sends them with "quest_accept".
    /// </summary>
    public virtual void populate_with_required_data(Hashtable data)
    {

    }

    public virtual Hashtable description_data
    {
        get 
        {
            Hashtable result = new Hashtable();
            result.Add("prefab", _description_data["prefab"]);
            // completion_value, formatted with a space separator, fills the localized text's
            // argument.
            result.Add("description", LanguageManager.get_key(_description_data["description"] as string, new object[] {StringHelper.format_cost(completion_value, " ")}));
            return result;
        }
    }
}
