/*
 * Tracks one PvE level. Static config such as position, icon, requirements and scenario comes in
 * through the constructor. The player's progress (stars, completion, remaining money, friends)
 * comes in through load and goes back out through to_json_data.
 */
using UnityEngine;
using System.Collections;

public class UserPve
{
	public string key;
	public int level_id;
	public PInt stars;
	public bool completed;
	public PInt avaliable_money;
	public PInt need_friends;
	public string[] friends;
	public string[] require;
	public string group;
	public Hashtable data;

	public bool hidden;

	/// <summary>
	/// Config values are cast directly, so id, friends and money must be ints and hidden a bool. A
	/// missing require becomes an empty array.
	/// </summary>
	public UserPve(string ikey, Hashtable inital_data)
	{
		key = ikey;
		data = inital_data;
		level_id = (int)inital_data["id"];
		require = inital_data["require"] as string[];
		group = (string)inital_data["group"];
		need_friends = (int)inital_data["friends"];
		friends = new string[0];
		hidden = inital_data.ContainsKey("hidden") && (bool)inital_data["hidden"];

		if (require == null)
			require = new string[0];

		stars = 0;
		completed = false;
		avaliable_money = (int)inital_data["money"];
	}

	public void load(Hashtable network_data)
	{
		stars = int.Parse(network_data["stars"].ToString());
		completed = int.Parse(network_data["completed"].ToString()) == 1;
		avaliable_money = int.Parse(network_data["money"].ToString());
		string friends_str = network_data["friends"] == null ? string.Empty : network_data["friends"].ToString();
		// Friends arrive as one comma-separated string; a null or empty string gives an empty
		// array, matching string.Join in to_json_data.
		friends = !string.IsNullOrEmpty(friends_str) ? friends_str.Split(',') : new string[0];
	}

	public Hashtable to_json_data()
	{
		Hashtable data = new Hashtable();
		data["stars"] = (int)stars;
		data["completed"] = completed ? 1 : 0;
		data["level_id"] = level_id;
		data["money"] = (int)avaliable_money;
		data["friends"] = string.Join(",", friends);
		data["group"] = group;
		return data;
	}

	public string name
	{
		get {
			return LanguageManager.get_key(data["name"].ToString());
		}
	}

	public float x
	{
		get {
			return (float)data["x"];
		}
	}

	public float y
	{
		get {
			return (float)data["y"];
		}
	}

	/// <summary>
	/// Doubled while the heroweek action runs; otherwise scaled by the premium multiplier and
	/// rounded up, so 15 with a multiplier of 1.5 gives 23.
	/// </summary>
	public int hero_exp
	{
		get {
			int exp = (int)data["hero_exp"];
			if (ActionsManager.Instance.is_active("heroweek")) {
				return exp * 2;
			} else {
				return Mathf.CeilToInt(exp * PremiumAccountManager.Instance.hero_exp_multiplier);
			}
		}
	}

	public string icon
	{
		get {
			return data["icon"].ToString();
		}
	}

	/// <summary>
	/// Indexes past the end of the friend list return an empty string instead of throwing.
	/// </summary>
	public string get_friend(int index)
	{
		if (index < friends.Length)
			return friends[index];
		return string.Empty;
	}

	public Hashtable[] scenario
	{
		get {
			if (!data.ContainsKey("scenario"))
				return null;
			return data["scenario"] as Hashtable[];
		}
	}

	public string on_start_event
	{
		get {
			if (!data.ContainsKey("on_start_event"))
				return null;
			return data["on_start_event"] as string;
		}
	}
}
