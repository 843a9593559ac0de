using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player tournament. SharedConfig.tournaments["active"] names the running one; its entry has
/// name, desc, icon, start_time, duration, restart, value (the user value it counts), star_points
/// and prizes (place threshold -> tournament_prizes key). get_tournament answers with
/// tournament_users (the table) and tournament_user (the player, absent before a group is formed).
/// </summary>
public class TournamentManager
{
	public static EventDispatcher events = new EventDispatcher();

	private static List<TournamentUser> _users = new List<TournamentUser>();
	private static TournamentUser _player;
	private static System.Action _on_loaded;

	private static int get_int(Hashtable data, string key)
	{
		return data != null && data.ContainsKey(key) ? (int)float.Parse(data[key].ToString()) : 0;
	}

	private static string active_key
	{
		get { return SharedConfig.tournaments["active"] as string; }
	}

	public static Hashtable active_tournament
	{
		get { return SharedConfig.tournaments[active_key] as Hashtable; }
	}

	/// <summary>
	/// Tournaments repeat every duration + restart seconds from start_time; negative in the gap.
	/// </summary>
	public static int seconds_left
	{
		get {
			Hashtable t = active_tournament;
			int start = get_int(t, "start_time");
			int duration = get_int(t, "duration");
			int period = Mathf.Max(1, duration + get_int(t, "restart"));
			int n = (Config.scene.server_time - start) / period;
			return n * period + start + duration - Config.scene.server_time;
		}
	}

	public static bool tournament_active
	{
		get { return active_tournament != null && seconds_left > 0; }
	}

	// The player is not in a group yet.
	public static bool is_starting
	{
		get { return _player == null; }
	}

	public static bool is_active(string key)
	{
		return active_key == key && tournament_active;
	}

	public static void load_tournament(System.Action on_loaded)
	{
		_on_loaded = on_loaded;
		Config.request_queue.add_urgent_command("get_tournament");
	}

	public static void load_response(Hashtable data)
	{
		if (!data.ContainsKey("tournament_users")) return;
		_users = new List<TournamentUser>();
		object users = data["tournament_users"];
		IEnumerable list = users is Hashtable ? (users as Hashtable).Values : users as IEnumerable;
		if (list != null)
		{
			foreach (Hashtable h in list)
			{
				TournamentUser user = new TournamentUser();
				user.from_hash(h);
				_users.Add(user);
			}
		}
		_users.Sort((a, b) => a.place.CompareTo(b.place));
		_player = null;
		if (data["tournament_user"] is Hashtable)
		{
			_player = new TournamentUser();
			_player.from_hash(data["tournament_user"] as Hashtable);
		}
		if (_on_loaded != null)
		{
			System.Action cb = _on_loaded;
			_on_loaded = null;
			cb();
		}
	}

	public static IEnumerable get_users()
	{
		return _users;
	}

	public static TournamentUser player_user()
	{
		return _player;
	}

	/// <summary>
	/// Counts a change of a user value (money, rating, win, points) when the active tournament
	/// scores it, and tells the quests.
	/// </summary>
	public static void add_user_value(string key, int value)
	{
		if (!tournament_active || active_tournament["value"] as string != key || value == 0) return;
		if (_player != null) _player.value += value;
		events.dispatchEvent(new TournamentEvent(TournamentEvent.ADD_USER_SCORE, new Hashtable {
			{ "tournament", active_key }, { "score", value } }));
	}

	public static int get_points_for_pvp(int stars)
	{
		return tournament_active ? stars * get_int(active_tournament, "star_points") : 0;
	}

	public static string tournament_name_by_key(string key)
	{
		Hashtable t = SharedConfig.tournaments[key] as Hashtable;
		return t == null ? key : LanguageManager.get_key(t["name"] as string);
	}

	public static string get_reward_string_from_reward_data(RewardData reward)
	{
		List<string> parts = new List<string>();
		foreach (DictionaryEntry e in Config.reward_manager.get_drop("pick", reward))
		{
			parts.Add(e.Value + " " + LanguageManager.get_key(e.Key.ToString()));
		}
		return string.Join(", ", parts.ToArray());
	}

	/// <summary>
	/// The smallest prize threshold at or above the place decides; past the last one, no prize.
	/// </summary>
	public static string get_reward_string_for_place(int place)
	{
		Hashtable prizes = active_tournament["prizes"] as Hashtable;
		if (prizes == null) return string.Empty;
		int best = int.MaxValue;
		foreach (object key in prizes.Keys)
		{
			int threshold = int.Parse(key.ToString());
			if (threshold >= place && threshold < best) best = threshold;
		}
		if (best == int.MaxValue) return string.Empty;
		Hashtable prize = SharedConfig.tournament_prizes[prizes[best.ToString()].ToString()] as Hashtable;
		return get_reward_string_from_reward_data(prize["reward"] as RewardData);
	}
}
