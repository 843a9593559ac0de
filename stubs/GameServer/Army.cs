// Stand-in for the game's server, army part: the new player's heroes and scroll cooldowns, and the army commands
// whose answers the client reads (a new hero). Training, research, defence and skills are computed by the client
// itself (turbo commands); the stand-in answers those plainly and keeps the saved defence, the barracks' queues and
// the units they train, the laboratory's research (a speed-up: Base.cs), the skills chosen and the gold of a finish.
// The heroes' and items' commands: Items.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		// start.json gives the heroes' rest ("time") and the scroll cooldowns ("end_time") as seconds from the start
		void army_start(Account account)
		{
			var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			var heroes = account.sections["heroes"] as JArray;
			if (heroes != null)
				foreach (JObject hero in heroes)
					hero["time"] = (long)hero["time"] > 0 ? now + (long)hero["time"] : 0;
			var cooldowns = account.sections["items_cooldown"] as JObject;
			if (cooldowns != null)
				foreach (var cooldown in cooldowns.Properties())
					cooldown.Value["end_time"] = now + (long)cooldown.Value["end_time"];
		}

		// the settings read at a login (added to the login's answer): HERO "none" (the player has no hero: none hired yet) or "resting" (the hero
		// rests for a minute from now), read at the player's first login; INVENTORY "overfull" (this login brings two healing scrolls more than the
		// inventory holds)
		void more_login_army(JObject response, Dictionary<string, string> form, Account account)
		{
			if (account == null) return;
			var heroes = account.sections["heroes"] as JArray;
			if (heroes != null && !account.hero_set && setting("HERO") == "none") heroes.Clear();
			if (heroes != null && !account.hero_set && setting("HERO") == "resting")
				foreach (JObject hero in heroes) hero["time"] = now + 60;
			account.hero_set = true;
			if (heroes != null) response["heroes"] = heroes.DeepClone();
			if (setting("INVENTORY") == "overfull")
			{
				var items = (JArray)account.items.DeepClone();
				foreach (JObject item in items)
					if ((int)item["item_id"] == 2004) item["count"] = (int)item["count"] + 2;
				response["items"] = items;
			}
		}

		// the client has taken the item out of its inventory; the account keeps the count
		JObject cmd_remove_item(Dictionary<string, string> form, Account account)
		{
			var item = account.items.FirstOrDefault(i => (string)i["item_id"] == form["item_id"]);
			if (item != null) item["count"] = Math.Max(0, (int)item["count"] - int.Parse(form["count"]));
			return new JObject();
		}

		// the defence the client saved ("item_id:x:y,..."; a revert is saved as the units left): the old units back into
		// the inventory, the new ones out of it
		void turbo_save_defence(Dictionary<string, string> data, Account account)
		{
			foreach (var unit in ((string)account.user["defence_units"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries)) add_item(account, unit, 1);
			foreach (var unit in data["units"].Split(',', StringSplitOptions.RemoveEmptyEntries)) add_item(account, unit, -1);
			account.user["defence_units"] = data["units"];
		}

		// a training, a research or a call for help finished with gold: its gold; a research ends; a barracks trains its
		// queue in order while the room the client counted (free_count) takes the unit, the rest starting again
		void turbo_finish_produce(Dictionary<string, string> data, Account account)
		{
			account.user["gold"] = (long)account.user["gold"] - long.Parse(data["gold"]);
			var obj = field_object(account, data);
			if (obj == null) return;
			var tm = long.Parse(data["tm"]);
			if (research_of((string)obj["extra_input"]) != null) end_research(obj, account, tm);
			if (!data.ContainsKey("free_count")) return;
			var queue = queue_of(obj);
			var free = int.Parse(data["free_count"]);
			while (queue.Count > 0 && free >= unit_of(queue[0])["_size"].Value<int>())
			{
				free -= unit_of(queue[0])["_size"].Value<int>();
				train(account, queue);
			}
			obj["output"] = queue.Count > 0 ? 1 : 0;
			obj["end_time"] = queue.Count > 0 ? tm + (int)unit_of(queue[0])["_stage_length"] : tm;
			obj["extra_input"] = string.Join(",", queue.Select(q => q[0] + ":" + q[1]));
		}

		void add_item(Account account, string unit, int count)
		{
			var item = account.items.FirstOrDefault(i => (string)i["item_id"] == unit.Split(':')[0]);
			if (item != null) item["count"] = (int)item["count"] + count;
			else if (count > 0) account.items.Add(new JObject { { "item_id", int.Parse(unit.Split(':')[0]) }, { "count", count } });
		}

		// a barracks' queue as the client keeps it in extra_input ("class_id:count,…", the first in training)
		List<int[]> queue_of(JObject obj)
		{
			return ((string)obj["extra_input"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(e => e.Split(':').Select(int.Parse).ToArray()).ToList();
		}

		JToken unit_of(int[] entry)
		{
			return objects_json().Properties().First(p => (int?)p.Value["_class_id"] == entry[0]).Value;
		}

		// the first unit of the queue goes into the camp
		void train(Account account, List<int[]> queue)
		{
			add_item(account, queue[0][0].ToString(), 1);
			if (--queue[0][1] == 0) queue.RemoveAt(0);
		}

		// the research of upgrades.json that the id names (a laboratory's extra_input), or null
		JToken research_of(string id)
		{
			return data_file("upgrades").Properties().Select(p => p.Value).FirstOrDefault(u => (string)u["_class_id"] == id);
		}

		// the player's upgrade of that id, a level up (UpgradesManager.add_upgrade); the laboratory is free again
		void end_research(JObject obj, Account account, long tm)
		{
			var upgrades = (JArray)(account.sections["upgrades"] ?? (account.sections["upgrades"] = new JArray()));
			var upgrade = upgrades.FirstOrDefault(u => (string)u["upgrade_id"] == (string)obj["extra_input"]);
			if (upgrade == null) upgrades.Add(upgrade = new JObject { { "upgrade_id", int.Parse((string)obj["extra_input"]) }, { "level", 0 }, { "skill_index", 0 } });
			upgrade["level"] = (int)upgrade["level"] + 1;
			obj["extra_input"] = "";
			obj["end_time"] = tm;
		}

		// a unit ordered: into the barracks' queue, the first starting now (the client's time); a research starts, its
		// time the next level's stage
		void turbo_start_produce(Dictionary<string, string> data, Account account)
		{
			var obj = field_object(account, data);
			if (obj == null) return;
			var tm = long.Parse(data["tm"]);
			var research = research_of(data["item_id"]);
			if (research != null)
			{
				obj["extra_input"] = data["item_id"];
				var upgrade = account.sections["upgrades"]?.FirstOrDefault(u => (string)u["upgrade_id"] == data["item_id"]);
				obj["end_time"] = tm + (int)research["_stage_lengths"][upgrade == null ? 0 : (int)upgrade["level"]];
				return;
			}
			var id = int.Parse(data["item_id"]);
			var queue = queue_of(obj);
			if (queue.Count == 0)
			{
				obj["end_time"] = tm + (int)unit_of(new[] { id })["_stage_length"];
				obj["output"] = 0;
			}
			var entry = queue.FirstOrDefault(q => q[0] == id);
			if (entry != null) entry[1]++;
			else queue.Add(new[] { id, 1 });
			obj["extra_input"] = string.Join(",", queue.Select(q => q[0] + ":" + q[1]));
		}

		// a unit taken back from the queue (its money comes with the request); the first one gone, the next starts now
		void turbo_cancel_produce(Dictionary<string, string> data, Account account)
		{
			var obj = field_object(account, data);
			if (obj == null) return;
			var queue = queue_of(obj);
			var index = int.Parse(data["index"]);
			if (index >= queue.Count) return;
			if (--queue[index][1] == 0)
			{
				queue.RemoveAt(index);
				if (index == 0) obj["end_time"] = long.Parse(data["tm"]) + (queue.Count > 0 ? (int)unit_of(queue[0])["_stage_length"] : 0);
			}
			obj["extra_input"] = string.Join(",", queue.Select(q => q[0] + ":" + q[1]));
		}

		// a timer's end (tick, from Base.cs): a research is done; a barracks' first unit is (the client sends the tick
		// when it ends, a boost's sooner), and the next ones whose time has come: into the camp while the room the client
		// counted (current_size of total_capacity) takes them, each the next one's start
		void army_tick(JObject obj, Dictionary<string, string> data, Account account)
		{
			var tm = long.Parse(data["tm"]);
			if (research_of((string)obj["extra_input"]) != null) end_research(obj, account, tm);
			var queue = queue_of(obj);
			if (!data.ContainsKey("total_capacity") || queue.Count == 0) return;
			var size = int.Parse(data["current_size"]);
			do
			{
				size += unit_of(queue[0])["_size"].Value<int>();
				if (size > int.Parse(data["total_capacity"])) { obj["output"] = 1; obj["end_time"] = tm; break; }
				var end = Math.Min((long)obj["end_time"], tm);
				train(account, queue);
				if (queue.Count > 0) obj["end_time"] = ((int?)obj["output"] == 1 ? tm : end) + (int)unit_of(queue[0])["_stage_length"];
				obj["output"] = 0;
			} while (queue.Count > 0 && (long)obj["end_time"] <= tm);
			obj["extra_input"] = string.Join(",", queue.Select(q => q[0] + ":" + q[1]));
		}

		// the skills chosen for a battle ({"upgrade_id": skill_index}, the client has set them), for the player's upgrades
		JObject cmd_update_selected_skills(Dictionary<string, string> form, Account account)
		{
			foreach (var skill in JObject.Parse(form["upgrades"]).Properties())
			{
				var upgrade = account?.sections["upgrades"]?.FirstOrDefault(u => (string)u["upgrade_id"] == skill.Name);
				if (upgrade != null) upgrade["skill_index"] = (int)skill.Value;
			}
			return new JObject();
		}

		// the hero's "create" cost of objects.json; the money the client reports less the cost, and the new hero
		JObject cmd_create_hero(Dictionary<string, string> form, Account account)
		{
			var hero_id = int.Parse(form["hero_id"]);
			var hero_class = objects_json().Properties().Select(p => (JObject)p.Value).FirstOrDefault(o => (int?)o["_class_id"] == hero_id);
			var heroes = account.sections["heroes"] as JArray;
			if (heroes == null) account.sections["heroes"] = heroes = new JArray();
			if (hero_class == null || heroes.Any(h => (int)h["hero_id"] == hero_id)) return new JObject { { "error", "no such hero" } };
			long money;
			foreach (var item in hero_class["_costs"]["create"][0]["items"])
				if ((string)item["item"] == "money" || (string)item["item"] == "gold")
				{
					var key = (string)item["item"];
					money = (long)account.user[key] + (long)item["q"];
					if (money < 0) return new JObject { { "error", "not enough " + key } };
					account.user[key] = money;
				}
			var hero = new JObject {
				{ "hero_id", hero_id }, { "exp", 0 }, { "level", 1 }, { "time", 0 }, { "powerup", 0 },
				{ "name", form.ContainsKey("name") ? form["name"] : "Hero" }, { "flag", 0 }, { "upgrades_spent", 0 },
			};
			heroes.Add(hero);
			return new JObject { { "user", account.user }, { "new_hero", hero } };
		}
	}
}
