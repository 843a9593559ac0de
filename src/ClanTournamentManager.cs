/*
 * Holds clan tournament results and computes timing and rewards from the shared tournament
 * settings. load queues an urgent request, and load_response fills the winners list and the
 * player's clan. If that clan is not among the winners, load_response estimates its place. It then
 * calls the stored callback once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClanTournamentManager {
	private static List<TournamentClan> _clans;
	private static TournamentClan _player_clan;
	private static SimpleDelegate _on_loaded;

	public static void load(SimpleDelegate on_loaded) {
		if (on_loaded != null) {
			// A null argument keeps any callback stored by an earlier call.
			_on_loaded = on_loaded;
		}
		Config.request_queue.add_urgent_command("get_clan_tournament");
	}

	public static List<TournamentClan> get_clans() {
		return _clans;
	}

	public static TournamentClan player_clan {
		get {
			return _player_clan;
		}
	}

	/// <summary>
	/// Tournaments repeat in cycles of duration plus restart, counted from start_time. With start
	/// 1000, duration 100, restart 50 and time 1230, n = 230 / 150 = 1, so the second cycle ends at
	/// 1250 and 20 is returned; during the restart the result is negative.
	/// </summary>
	public static int seconds_left {
		get {
			int time = Config.scene.server_time;
			int start_time = (int)active_tournament["start_time"];
			// duration is stored boxed as a float, so it is unboxed as float before the conversion
			// to int.
			int duration = (int)(float)active_tournament["duration"];
			int elapsed = duration + (int)active_tournament["restart"];
			int n = (time - start_time) / elapsed;
			return (n * elapsed + start_time) - time + duration;
		}
	}

	public static bool tournament_active {
		get {
			return seconds_left > 0;
		}
	}

	public static void add_clan_score(int amount) {
		if (_player_clan != null) {
			_player_clan.Score += amount;
		}
	}

	public static void set_clan_score(int amount) {
		if (_player_clan != null) {
			_player_clan.Score = amount;
		}
	}

	public static Hashtable active_tournament {
		get {
			return SharedConfig.clan_tournaments[SharedConfig.clan_tournaments["active"]] as Hashtable;
		}
	}

	public static Hashtable tournament_by_key(string key) {
		return SharedConfig.clan_tournaments[key] as Hashtable;
	}

	public static int get_reward_for_place(string tournament_key, int place) {
		var prizes = tournament_by_key(tournament_key)["prizes"] as Hashtable;
		List<int> places = new List<int>();
		foreach (string key in prizes.Keys) {
			places.Add(int.Parse(key));
		}
		places.Sort((a, b) =>a.CompareTo(b));
		for (int i = 0; i < places.Count; ++i) {
			// Prize keys are the lowest place of each bracket; with keys 1, 3 and 10, place 2
			// takes the reward for key 3.
			if (places[i] >= place) {
				var rewards = prizes[places[i].ToString()] as Hashtable;
				var r = rewards["reward"] as RewardData;
				Hashtable d = Config.reward_manager.get_drop("pick", r);
				return (int)d["gold"];
			}
		}
		// rest places
		return 100;
	}

	public static void load_response(Hashtable data) {
		if (data.ContainsKey("clan_tournament_winners")) {
			_player_clan = new TournamentClan();
			if (data.ContainsKey("clan_tournament_players_clan")) {
				var current_player = data["clan_tournament_players_clan"] as Hashtable;
				_player_clan.from_hash(current_player);
			} else {
				// no place, no score
				_player_clan.Id = -1;
			}

			// list of winners
			_clans = new List<TournamentClan>();
			var results = data["clan_tournament_winners"] as Hashtable;
			int min_score = int.MaxValue;
			if (results != null) {
				foreach (DictionaryEntry kvp in results) {
					var clan = new TournamentClan();
					clan.from_hash(kvp.Value as Hashtable);
					min_score = Mathf.Min(min_score, clan.Score);
					if (clan.Id == Config.app_user.clan_id) {
						_player_clan.Place = clan.Place;
					}

					_clans.Add(clan);
				}
			}

			// clans with 0 points and more
			if (_player_clan.Place == 0) {
				// A clan with no winner place is put after the winners by how far its score falls
				// below the lowest winning score: with 10 winners, a lowest score of 500 and a
				// score of 250, Place is 11 + 0.5 * 20000 = 10011.
				_player_clan.Place = _clans.Count + 1 + (int)((1.0f - Mathf.Min((((float)_player_clan.Score) / min_score), 1.0f)) * 20000);
			}

			if (_on_loaded != null) {
				_on_loaded();
				_on_loaded = null;
			}
		}
	}
}
