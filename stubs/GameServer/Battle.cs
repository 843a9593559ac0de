// Stand-in for the game's server: the battle commands (attack map, PvE levels, PvP search, the battle's start and
// end, loot, training attacks); each finished battle is kept, with its replay bytes, for the battle log.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		public partial class Account
		{
			// each finished battle of this player, oldest first, with its replay: the battle log serves attack_list from it
			public List<Battle> battles = new List<Battle>();
			public JArray pve;				// the PvE levels' progress: level_id, stars, completed, money, friends
			public JObject opponent;		// the base being looked at or attacked: its user and its field
			public JArray opponent_field;
			public int next_opponent;		// the next of world["players"] a search gives
			public int attack_started;		// a real attack started (start_attack, start_pve_attack, start_training_attack)
			public int dropped;				// loot chests dropped in this battle
		}

		int next_battle = 1;

		// a player's account by user_id (the battle log and the tests read its battles)
		public Account account_of(string user_id)
		{
			lock (accounts) return user_id != null && accounts.TryGetValue(user_id, out var account) ? account : null;
		}

		JObject data_file(string name)
		{
			return JObject.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(data_folder, name + ".json")));
		}

		// a user as the client reads it: the new player's keys (data/start.json) under the given ones
		JObject full_user(JObject user)
		{
			var full = (JObject)data_file("start")["user"];
			full.Merge(user);
			int id;
			full["id"] = int.TryParse(full["user_id"].ToString().Replace("pve_", ""), out id) ? id : 0;
			return full;
		}

		// a searched opponent's view phase (User.tick): shared_config's player_view_time from now, then the attack's time
		JObject searched(JObject user)
		{
			user["view_time"] = now + (int)data_file("shared_config")["player_view_time"];
			return user;
		}

		static JObject field_of(JArray content)
		{
			var copy = (JArray)content.DeepClone();
			var id = 1;
			foreach (JObject obj in copy) obj["id"] = id++;
			return new JObject { { "width", 52 }, { "height", 52 }, { "content", copy }, { "all", true } };
		}

		// a base to attack: the player, the other side and its field; all of its field
		JObject opponent_answer(Account account, JObject user, JArray field)
		{
			account.opponent = user;
			account.opponent_field = field;
			account.attack_started = 0;
			account.dropped = 0;
			return new JObject {
				{ "user", account.user }, { "current_user", user }, { "field", field_of(field) },
				{ "elo", new JObject { { "win", 30 }, { "lose", -20 } } },
			};
		}

		// a new player has finished the tutorial: its first three levels are won
		JArray pve_of(Account account)
		{
			if (account.pve == null)
			{
				account.pve = new JArray();
				foreach (var level in data_file("pve").Properties().Select(p => (JObject)p.Value))
				{
					var id = (int)level["id"];
					account.pve.Add(new JObject { { "level_id", id }, { "stars", id <= 3 ? 3 : 0 }, { "completed", id <= 3 ? 1 : 0 },
						{ "money", id <= 3 ? 0 : (int)level["money"] }, { "friends", "" } });
				}
			}
			return account.pve;
		}

		JObject pve_level(Account account, int level_id)
		{
			return pve_of(account).Cast<JObject>().First(l => (int)l["level_id"] == level_id);
		}

		void add_money(JObject user, long delta)
		{
			user["money"] = Math.Max(0, Math.Min((long)user["max_money"], (long)user["money"] + delta));
		}

		Battle keep_battle(Account account, string type, Dictionary<string, string> form, int stolen, byte[] replay)
		{
			int destroyed, hq;
			int.TryParse(form.GetValueOrDefault("destroyed") ?? form.GetValueOrDefault("percents"), out destroyed);
			int.TryParse(form.GetValueOrDefault("hq"), out hq);
			var success = destroyed >= 50 || hq == 1;
			var stars = success ? 1 + (destroyed >= 50 && hq == 1 ? 1 : 0) + (destroyed >= 100 ? 1 : 0) : 0;
			var o = account.opponent ?? new JObject();
			var battle = new Battle {
				id = next_battle++, type = type, destroyed = destroyed, stars = stars, stolen = stolen, success = success,
				rating = type == "attack" ? (success ? 10 * stars : -20) : 0, units = form.GetValueOrDefault("units"),
				end_time = now, replay = replay,
				opponent = new JObject { { "user_id", o["user_id"] }, { "name", o["name"] }, { "level", o["level"] }, { "rating", o["rating"] }, { "clan_id", o["clan_id"] } },
			};
			account.battles.Add(battle);
			return battle;
		}

		// a player past the tutorial has done the PvP branch quest of the army's size (PvpBranch50Quest): below an
		// army of 20 the attack button would give the soldiers hint rather than the attack map
		void more_login_battle(JObject response, Dictionary<string, string> form, Account account)
		{
			if (account == null) return;
			var quests = (JArray)(response["quests"] ?? account.quests);
			if (!quests.Any(q => (int)q["id"] == 3050))
				quests.Add(new JObject { { "id", 3050 }, { "complited", 2 }, { "c1", 1 } });
		}

		// the attack map: the player's progress on the PvE levels
		JObject cmd_load_pve(Dictionary<string, string> form, Account account)
		{
			return new JObject { { "pve", pve_of(account) } };
		}

		// a PvE level's base (data/pve.json), with the money the player has left to take there
		JObject cmd_get_pve_user(Dictionary<string, string> form, Account account)
		{
			var level_id = int.Parse(form["level_id"]);
			var level = data_file("pve").Properties().Select(p => (JObject)p.Value).First(l => (int)l["id"] == level_id);
			var user = (JObject)level["user"].DeepClone();
			user["user_id"] = "pve_" + level_id;
			user["level_id"] = level_id;
			user["money"] = pve_level(account, level_id)["money"];
			return opponent_answer(account, full_user(user), (JArray)level["field"]);
		}

		// the next of the other players whom the search gives (data/players.json, "opponent"), for the search's cost
		JObject cmd_get_random_user(Dictionary<string, string> form, Account account)
		{
			var cost = (int)data_file("shared_config")["search_costs"][(int)account.user["hq_level"] - 1];
			if ((long)account.user["money"] < cost) return new JObject { { "error", "not enough money" } };
			add_money(account.user, -cost);
			var players = world["players"].Where(p => (bool?)p["opponent"] == true).ToList();
			var player = (JObject)players[account.next_opponent++ % players.Count];
			return opponent_answer(account, searched(full_user((JObject)player["user"].DeepClone())), (JArray)player["field"]);
		}

		// a PvP battle's end: the loot, the rating; the battle with its replay is kept
		JObject cmd_end_attack(Dictionary<string, string> form, Account account)
		{
			int stolen;
			int.TryParse(form.GetValueOrDefault("stolen"), out stolen);
			string binary;
			var replay = form.TryGetValue("binary", out binary) ? System.Text.Encoding.Latin1.GetBytes(binary) : null;
			var battle = keep_battle(account, "attack", form, stolen, replay);
			add_money(account.user, stolen);
			account.user["rating"] = Math.Max(0, (int)account.user["rating"] + battle.rating);
			return new JObject { { "user", account.user }, { "last_attack", battle.record() } };
		}

		// the attack drops the player's shield (AttackDialog's shield_down_dialog said so); the next answer's user carries it
		void turbo_start_attack(Dictionary<string, string> data, Account account)
		{
			account.user["shield_time"] = 0;
		}

		// a bot to attack while the PvP branch quest runs (the fake PvP: data/players.json "bots"), for the search's cost
		JObject cmd_get_fake_pvp_user(Dictionary<string, string> form, Account account)
		{
			var cost = (int)data_file("shared_config")["search_costs"][(int)account.user["hq_level"] - 1];
			if ((long)account.user["money"] < cost) return new JObject { { "error", "not enough money" } };
			add_money(account.user, -cost);
			var bot = (JObject)world["bots"][0];
			return opponent_answer(account, searched(full_user((JObject)bot["user"].DeepClone())), (JArray)bot["field"]);
		}

		// a training attack on a friend's or a clan mate's base: the base as it stands; nothing is lost or won
		JObject cmd_training_attack(Dictionary<string, string> form, Account account)
		{
			string id;
			form.TryGetValue("attacked_user_id", out id);
			var player = find_player(id);
			if (account == null || player == null) return new JObject { { "error", "no such user" } };
			var user = full_user((JObject)player["user"].DeepClone());
			user["last_training_time"] = now;
			return opponent_answer(account, user, (JArray)player["field"]);
		}

		// a training attack's end: kept with its replay, no loot
		JObject cmd_end_training_attack(Dictionary<string, string> form, Account account)
		{
			if (account == null) return new JObject();
			string binary;
			var replay = form.TryGetValue("binary", out binary) ? System.Text.Encoding.Latin1.GetBytes(binary) : null;
			keep_battle(account, "training", form, 0, replay);
			return new JObject();
		}

		// the client has counted these itself; the account follows
		// one item (item_id, item_count) or, stacked, several ("ids": "id:count,id:count"); a "_countless" scroll keeps
		// its count and starts its cooldown (items_cooldown, by its "_static_id", "_countdown" seconds from now)
		void turbo_use_item(Dictionary<string, string> data, Account account)
		{
			var ids = data.ContainsKey("ids") ? data["ids"] : data["item_id"] + ":" + (data.ContainsKey("item_count") ? data["item_count"] : "1");
			foreach (var pair in ids.Split(','))
			{
				var id = int.Parse(pair.Split(':')[0]);
				var scroll = class_of(id);
				if (scroll != null && (bool?)scroll["_countless"] == true)
				{
					var static_id = (int)scroll["_static_id"];
					var cooldowns = account.sections["items_cooldown"] ?? (account.sections["items_cooldown"] = new JObject());
					cooldowns[static_id.ToString()] = new JObject { ["item_id"] = static_id,
						["end_time"] = now + (long)scroll["_countdown"] };
					continue;
				}
				var item = account.items.Cast<JObject>().FirstOrDefault(i => (int)i["item_id"] == id);
				if (item != null) item["count"] = Math.Max(0, (int)item["count"] - int.Parse(pair.Split(':')[1]));
			}
		}

		// a bot stands in for the friend a level needs (its price: the level's "buy_bot" reward in data/pve.json)
		void turbo_buy_map_bot(Dictionary<string, string> data, Account account)
		{
			var pve_id = int.Parse(data["pve_id"]);
			var price = data_file("pve").Properties().Select(p => (JObject)p.Value).First(l => (int)l["id"] == pve_id)["reward"]["buy_bot"][0]["items"]
				.First(i => (string)i["item"] == "gold");
			account.user["gold"] = (int)account.user["gold"] + (int)price["q"];
			var level = pve_level(account, pve_id);
			level["friends"] = string.IsNullOrEmpty((string)level["friends"]) ? "0" : level["friends"] + ",0";
		}

		void turbo_end_attack_pve(Dictionary<string, string> data, Account account)
		{
			var stolen = int.Parse(data["stolen"]);
			keep_battle(account, "pve", data, stolen, null);
			add_money(account.user, stolen);
			var level = pve_level(account, int.Parse(data["level_id"]));
			var percents = int.Parse(data["percents"]);
			var hq = int.Parse(data["hq"]);
			var win = percents >= 50 || hq == 1;
			var stars = (win ? 1 : 0) + (percents >= 50 && hq == 1 ? 1 : 0) + (percents >= 100 ? 1 : 0);
			level["money"] = Math.Max(0, (int)level["money"] - stolen);
			if (stars == 3 && (int)level["stars"] < 3) turbo_try_drop(data, account);	// the client's drop of a first three stars (Items.cs)
			level["stars"] = Math.Max((int)level["stars"], stars);
			if (win) level["completed"] = 1;
		}


		// a finished battle as the server keeps it
		public class Battle
		{
			public int id;
			public string type;			// "attack" (PvP), "pve" or "training"
			public JObject opponent;	// the other side's user: user_id, name, level, rating, clan_id
			public int destroyed;		// percents
			public int stars;
			public int stolen;			// money
			public bool success;		// won: 50 % or the headquarters
			public int rating;			// the rating won or lost
			public string units;		// the units used, as the client sends them ("class_id:count,...")
			public long end_time;
			public byte[] replay;		// the client's binary replay (null for PvE)

			// the battle as an attack_list record (AttackListItemBase.from_hash reads these keys)
			public JObject record()
			{
				return new JObject {
					{ "id", id }, { "units", units ?? "" }, { "stolen_money", stolen }, { "destroyed", destroyed },
					{ "success", success ? 1 : 0 }, { "end_time", end_time }, { "flag", 0 }, { "stars", stars },
					{ "rating", rating }, { "revenged", 0 }, { "shared_replay", 0 }, { "replay", id.ToString() },
					{ "opponent", opponent },
				};
			}
		}
	}
}
