/*
 * Daily quest goal for raising the user's rating by a per-difficulty amount. It reads the live
 * rating instead of counting events.
 */
using UnityEngine;
using System.Collections;

public class QuestGoalRating : DailyQuestGoalBase
{
	public Hashtable values;
	
	public QuestGoalRating(Hashtable data) :  base(data)
	{
		values = data["values"] as Hashtable;
	}
	
	/// <summary>
	/// Only the quest is stored here.
	/// </summary>
	public override void init(QuestBase quest)
	{
		this.quest = quest;
	}
	
	public override int completion_value
	{
		get
		{
			return rating_needed;
		}
	}

	public override PInt counter
	{
		get
		{
			// The counter reflects the current rating, and the setter discards writes, so progress
			// cannot be incremented directly.
			return Config.app_user.rating;
		}
	
		set
		{
		}
	}

	private int rating_needed
	{
		get
		{
			if(quest == null)
				return 0;
			
			Hashtable data = (quest as DailyQuestBase).data;
			
			if(data == null)
				return 0;
			
			return (int)(data["rating"]);
		}
	}
	public override float progress
	{
		get
		{
			int k = (int)values[(difficutly + 1).ToString()];

			// Progress is the fraction of the required gain already made. With a start rating of
			// 1000 and k = 50, the goal is 1050. At a rating of 1020 this gives max(0, 50 - 30) /
			// 50 = 0.4. A falling rating clamps progress at 0.
			return (float)Mathf.Max(0, k - (rating_needed - (int)Config.app_user.rating)) / (int)values[(difficutly + 1).ToString()];
		}
	}
	
	public override void populate_with_required_data(Hashtable data)
	{
		// This fixes the goal as the current rating plus the gain for this difficulty.
		// rating_needed later reads that stored value back.
		data["rating"] = (int)Config.app_user.rating + (int)values[(difficutly + 1).ToString()];
	}
	
	public override string event_name
	{
		get
		{
			return string.Empty;
		}
	}
	
	public override Hashtable description_data
	{
		get
		{
			Hashtable t = new Hashtable();
			t.Add("prefab", _description_data["prefab"]);
			
			// The localized description is formatted with the absolute target rating.
			t.Add("description", LanguageManager.get_key(_description_data["description"] as string, rating_needed));
			
			
			return t;
		}
	}
}
