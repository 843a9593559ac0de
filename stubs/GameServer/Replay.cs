// Stand-in for the game's server: the battle log (`attack_list` in the answers of login and return_home),
// revenge, shared replays, the replay files (GET /replays/<name>: a battle of this run or data/replays/<name>.bin),
// and visits to another player's base.
// The defences held for the player come from data/players.json (each player's "defences"), their replays
// from data/replays/<name>.bin.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		public partial class Account
		{
			// the battle log as the client gets it (attack_list), by log id
			public JObject battle_log;
			// the other player whose base the player views
			public JObject viewed_player;
		}

		// the replay files the server holds beyond data/replays/: name -> bytes (battles of this run)
		public readonly Dictionary<string, byte[]> replays = new Dictionary<string, byte[]>();

		static long now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

		JObject start_user()
		{
			return (JObject)JObject.Parse(File.ReadAllText(Path.Combine(data_folder, "start.json")))["user"];
		}

		JObject find_player(string user_id)
		{
			return world["players"].Cast<JObject>().FirstOrDefault(p => (string)p["user"]["user_id"] == user_id);
		}

		// another player's user as the client reads it: the new player's keys where the data file has none
		JObject other_user(JObject player)
		{
			var user = start_user();
			user.Merge(player["user"]);
			return user;
		}

		// another player's base, with object ids of its own
		JObject other_field(JObject player)
		{
			var content = (JArray)player["field"].DeepClone();
			int id = 1;
			foreach (JObject obj in content) obj["id"] = int.Parse((string)player["user"]["user_id"]) * 1000 + id++;
			return new JObject { { "width", 52 }, { "height", 52 }, { "content", content }, { "all", true } };
		}

		// the log: the defences the other players of the data file made, once new (flag 0), then seen (flag 1),
		// and the player's own battles of this run (Account.battles): an attack (flag 2), a training attack (flag 3)
		JObject battle_log(Account account)
		{
			if (account.battle_log != null)
			{
				foreach (var battle in account.battles.Where(b => b.type == "attack" || b.type == "training"))
					if (account.battle_log[battle.id.ToString()] == null)
					{
						var entry = battle.record();
						entry["flag"] = battle.type == "attack" ? 2 : 3;
						account.battle_log[battle.id.ToString()] = entry;
					}
				return account.battle_log;
			}
			account.battle_log = new JObject();
			foreach (JObject player in world["players"].Cast<JObject>())
				foreach (JObject defence in (player["defences"] as JArray ?? new JArray()).Cast<JObject>())
				{
					var entry = new JObject {
						{ "id", defence["id"] }, { "flag", 0 }, { "units", defence["units"] }, { "stolen_money", defence["stolen_money"] },
						{ "destroyed", defence["destroyed"] }, { "success", defence["success"] }, { "stars", defence["stars"] },
						{ "rating", defence["rating"] }, { "revenged", 0 }, { "shared_replay", 0 }, { "replay", defence["replay"] },
						{ "end_time", now - (long)defence["ago"] },
						{ "opponent", new JObject { { "user_id", player["user"]["user_id"] }, { "name", player["user"]["name"] },
							{ "level", player["user"]["level"] }, { "rating", player["user"]["rating"] }, { "clan_id", player["user"]["clan_id"] } } },
					};
					account.battle_log[(string)entry["id"]] = entry;
				}
			return battle_log(account);
		}

		// the log in an answer; a new defence is reported as new once
		void add_battle_log(JObject response, Account account)
		{
			if (account == null) return;
			var log = battle_log(account);
			response["attack_list"] = log.DeepClone();
			foreach (var entry in log.Properties().Select(p => (JObject)p.Value))
				if ((int)entry["flag"] == 0) entry["flag"] = 1;
		}

		void more_login_replay(JObject response, Dictionary<string, string> form, Account account)
		{
			if (response["user"] != null) add_battle_log(response, account);
		}

		// the battle just fought, as the client adds it to its log: the player's attack
		void more_end_attack_replay(JObject response, Dictionary<string, string> form, Account account)
		{
			if (response["last_attack"] is JObject last) last["flag"] = battle_log(account)[(string)last["id"]]["flag"];
		}

		// back home from a visit, a preview or a battle: the player's own base
		JObject cmd_return_home(Dictionary<string, string> form, Account account)
		{
			if (account == null) return new JObject { { "relogin", true } };
			account.viewed_player = null;
			account.opponent = null;
			var response = new JObject {
				{ "user", account.user },
				{ "field", new JObject { { "width", 52 }, { "height", 52 }, { "content", account.field }, { "all", true } } },
				{ "home", true },
			};
			add_battle_log(response, account);
			return response;
		}

		// another player's base in view mode (the view timer far off: the client shows it as a visit)
		JObject cmd_view_user(Dictionary<string, string> form, Account account)
		{
			string id;
			form.TryGetValue("view_user_id", out id);
			var player = find_player(id);
			if (account == null || player == null) return new JObject { { "error", "no such user" } };
			account.viewed_player = player;
			var user = other_user(player);
			user["view_time"] = now + 3600;
			user["attack_time"] = 0;
			return new JObject { { "user", account.user }, { "current_user", user }, { "field", other_field(player) } };
		}

		// revenge: the attacker of a logged defence, as an opponent to attack (the battle's opponent_answer)
		JObject cmd_revenge_user(Dictionary<string, string> form, Account account)
		{
			string id;
			form.TryGetValue("id", out id);
			var entry = account == null || id == null ? null : battle_log(account)[id] as JObject;
			var player = entry == null ? null : find_player((string)entry["opponent"]["user_id"]);
			if (player == null) return new JObject { { "error", "no such battle" } };
			entry["revenged"] = (int)entry["revenged"] + 1;
			var response = opponent_answer(account, other_user(player), (JArray)player["field"]);
			response["revenge_upd"] = entry.DeepClone();
			return response;
		}

		// a replay shared to the clan chat (the client computes it, it comes in a turbo list) is marked shared in the log
		void turbo_share_replay(Dictionary<string, string> data, Account account)
		{
			string id;
			data.TryGetValue("log_id", out id);
			var entry = id == null ? null : battle_log(account)[id] as JObject;
			if (entry != null) entry["shared_replay"] = 1;
		}

		// GET /replays/<name>: a battle of this run, or a file of data/replays/
		byte[] replay_file(string name, HttpListenerResponse response)
		{
			byte[] bytes;
			lock (replays) if (replays.TryGetValue(name, out bytes)) return bytes;
			lock (accounts)
			{
				var battle = accounts.Values.SelectMany(a => a.battles).FirstOrDefault(b => b.id.ToString() == name && b.replay != null);
				if (battle != null) return battle.replay;
			}
			var file = Path.Combine(data_folder, "replays", Path.GetFileName(name) + ".bin");
			if (File.Exists(file)) return File.ReadAllBytes(file);
			response.StatusCode = 404;
			return new byte[0];
		}
	}
}
