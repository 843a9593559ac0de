// Stand-in for the game's server, base building: the commands the client does not compute itself, and the base
// kept in step with those it does (create, move, the end of a build or upgrade, cancel, an obstacle cleared, a pick,
// finish, speed-up and boost with gold, a charge, a worker bought, a daily bonus: TurboProcessor.process_local_*), so
// that a later login or return_home brings it.
// The money and experience they cost or give come with each request (Server.take_user); the gold is counted here.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		// a random prop (PropsManager.check_props): the server places it on the player's field and answers the field's change
		JObject cmd_create_prop(Dictionary<string, string> form, Account account)
		{
			var prop = new JObject {
				{ "class", form["class"] }, { "x", int.Parse(form["x"]) }, { "y", int.Parse(form["y"]) },
				{ "player", 1 }, { "id", account.next_object_id++ },
			};
			account.field.Add(prop);
			account.user["props_time"] = now + 3600;
			return new JObject {
				{ "user", account.user },
				{ "field", new JObject { { "content", new JArray(prop) } } },
			};
		}

		// the object a command names (object_id), as the account keeps it
		JObject field_object(Account account, Dictionary<string, string> data)
		{
			return account.field.Cast<JObject>().FirstOrDefault(o => (string)o["id"] == data["object_id"]);
		}

		// a new object has the id the client gives it from its cell (ObjectBase.calc_id_from_coordinates, the field 52 wide);
		// a class that produces another starts building it
		void turbo_create(Dictionary<string, string> data, Account account)
		{
			int x = int.Parse(data["x"]), y = int.Parse(data["y"]);
			var objects = objects_json();
			var bc = objects[data["class"]];
			var obj = new JObject { { "class", data["class"] }, { "x", x }, { "y", y }, { "player", 1 }, { "id", -x * 52 - y },
				{ "input", 0 }, { "end_time", now + ((int?)bc["_stage_length"] ?? 0) } };
			var produce = (string)bc["_produce"] == null ? null : objects[(string)bc["_produce"]];
			if (produce != null)
			{
				obj["end_time"] = now + (int)produce["_stage_length"];
				if ((int)produce["_stage_length"] != 0) obj["input"] = produce["_class_id"];
			}
			account.field.Add(obj);
		}

		// a local object (id 0 or below) takes the id of its new cell
		void turbo_move(Dictionary<string, string> data, Account account)
		{
			var obj = field_object(account, data);
			if (obj == null) return;
			int x = int.Parse(data["new_x"]), y = int.Parse(data["new_y"]);
			obj["x"] = x;
			obj["y"] = y;
			if ((int)obj["id"] <= 0) obj["id"] = -x * 52 - y;
		}

		// an upgrade starts building the class's "_produce" (one of no stage, or none given, at once)
		void turbo_upgrade(Dictionary<string, string> data, Account account)
		{
			var obj = field_object(account, data);
			if (obj == null) return;
			var objects = objects_json();
			var name = (string)objects[(string)obj["class"]]["_produce"];
			var stage = (int?)objects[name]["_stage_length"] ?? 0;
			obj["input"] = stage != 0 ? objects[name]["_class_id"] : 0;
			obj["end_time"] = now + stage;
			if (stage == 0) obj["class"] = name;
		}

		void turbo_mass_upgrade_walls(Dictionary<string, string> data, Account account)
		{
			foreach (var id in data["objects_ids"].Split(','))
				turbo_upgrade(new Dictionary<string, string> { { "object_id", id } }, account);
		}

		// the end of a build or upgrade: the object becomes the class it was building
		void turbo_try_upgrade(Dictionary<string, string> data, Account account)
		{
			var obj = field_object(account, data);
			if (obj == null || ((int?)obj["input"] ?? 0) == 0) return;
			obj["class"] = objects_json().Properties().First(p => (int?)p.Value["_class_id"] == (int)obj["input"]).Name;
			obj["input"] = 0;
			obj["end_time"] = now;
		}

		// finished with gold: a build or upgrade ends, an obstacle being cleared goes with its reward
		void turbo_finish_build(Dictionary<string, string> data, Account account)
		{
			account.user["gold"] = (long)account.user["gold"] - long.Parse(data["gold"]);
			var obj = field_object(account, data);
			if (obj != null && clearing(obj)) clear_obstacle(account, obj);
			else turbo_try_upgrade(data, account);
		}

		void turbo_cancel_construction(Dictionary<string, string> data, Account account)
		{
			var obj = field_object(account, data);
			if (obj == null) return;
			obj["input"] = 0;
			obj["end_time"] = now;
			if (data["upgrade"] == "0") obj.Remove();
		}

		// an obstacle's clearing starts; its timer's end (tick) clears it
		void turbo_remove(Dictionary<string, string> data, Account account)
		{
			var obj = field_object(account, data);
			if (obj == null) return;
			obj["extra_input"] = 1;
			obj["end_time"] = now + (int)objects_json()[(string)obj["class"]]["_stage_length"];
		}

		void turbo_tick(Dictionary<string, string> data, Account account)
		{
			var obj = data.ContainsKey("object_id") ? field_object(account, data) : null;
			if (obj != null && clearing(obj)) clear_obstacle(account, obj);
			else if (obj != null) army_tick(obj, data, account);
		}

		bool clearing(JObject obj)
		{
			return obj["extra_input"] != null && (string)objects_json()[(string)obj["class"]]["_race"] == "nature";
		}

		void clear_obstacle(Account account, JObject obj)
		{
			add_reward_gold(account, objects_json()[(string)obj["class"]]["_costs"], "finish_remove");
			obj.Remove();
		}

		// a pick: an extractor's timer moves on by the time the stock taken had filled for (its output per hour, up to
		// its capacity); a loot stash is emptied
		void turbo_pick(Dictionary<string, string> data, Account account)
		{
			var obj = field_object(account, data);
			var bc = obj == null ? null : objects_json()[(string)obj["class"]];
			if (bc?["_output_per_hour"] != null && data.ContainsKey("count"))
			{
				var seconds = 3600.0 / (double)bc["_output_per_hour"];
				obj["end_time"] = (long)(System.Math.Max((long?)obj["end_time"] ?? 0, now - (long)bc["_capacity"] * seconds) + long.Parse(data["count"]) * seconds);
			}
			else if (obj?["output"] != null) obj["output"] = 0;
		}

		// a speed-up spends all the gold; the time it buys comes off the timer (CostsManager.get_seconds_for_gold)
		void turbo_speedup(Dictionary<string, string> data, Account account)
		{
			var gold = (int)account.user["gold"];
			account.user["gold"] = 0;
			var obj = field_object(account, data);
			if (obj == null) return;
			var times = shared_config["time_ranges"].Values<int>().ToArray();
			var golds = shared_config["time_gold_ranges"].Values<int>().ToArray();
			var id = System.Array.FindIndex(golds, g => g > gold) - 1;
			if (id == -2) id = golds.Length - 2;
			var seconds = id == -1 ? times[0] : (int)System.Math.Round((gold + 1 - golds[id]) * ((float)(times[id + 1] - times[id]) / (golds[id + 1] - golds[id])) + times[id] - 1);
			obj["end_time"] = (long)obj["end_time"] - seconds;
		}

		// a boost's gold (the class's "boost" cost), and its end a day after the command (as the client sets it)
		void turbo_boost(Dictionary<string, string> data, Account account)
		{
			var obj = field_object(account, data);
			if (obj == null) return;
			add_reward_gold(account, objects_json()[(string)obj["class"]]["_costs"], "boost");
			obj["extra_input"] = (long.Parse(data["tm"]) + 24 * 3600).ToString();
		}

		// a turret's or a mine's charges (the money comes with the request)
		void turbo_charge(Dictionary<string, string> data, Account account)
		{
			var obj = field_object(account, data);
			if (obj != null) obj["output"] = ((int?)obj["output"] ?? 0) + int.Parse(data["count"]);
		}

		// a worker bought: shared_config's "workers" reward (its gold and max_workers)
		void turbo_add_workers(Dictionary<string, string> data, Account account)
		{
			var worker = shared_config["workers"][data["key"]];
			if (worker != null) apply_reward(account.user, worker["reward"], "create");
		}

		// a daily bonus taken: its gold (daily_bonuses' "pick"; the money comes with the request) and its time spent
		void turbo_pick_daily_bonus(Dictionary<string, string> data, Account account)
		{
			var bonus = shared_config["daily_bonuses"][data["key"]];
			if (bonus == null) return;
			add_reward_gold(account, bonus["reward"], "pick");
			account.user["bonus_time_" + data["key"].Substring("bonus_".Length)] = 0;
		}
	}
}
