// Stand-in for the game's server, army part: the new player's heroes and scroll cooldowns, and the army commands
// whose answers the client reads (a new hero). Training, research, defence, skills and the inventory are computed
// by the client itself (turbo commands); the stand-in answers those plainly and keeps the saved defence and the gold
// of a finish.
using System;
using System.Collections.Generic;
using System.IO;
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
				foreach (JObject hero in heroes) hero["time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 60;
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

		// a training, a research or a call for help finished with gold: its gold
		void turbo_finish_produce(Dictionary<string, string> data, Account account)
		{
			account.user["gold"] = (long)account.user["gold"] - long.Parse(data["gold"]);
		}

		void add_item(Account account, string unit, int count)
		{
			var item = account.items.FirstOrDefault(i => (string)i["item_id"] == unit.Split(':')[0]);
			if (item != null) item["count"] = (int)item["count"] + count;
		}

		JObject objects_data()
		{
			return JObject.Parse(File.ReadAllText(Path.Combine(data_folder, "objects.json")));
		}

		// the hero's "create" cost of objects.json; the money the client reports less the cost, and the new hero
		JObject cmd_create_hero(Dictionary<string, string> form, Account account)
		{
			var hero_id = int.Parse(form["hero_id"]);
			var hero_class = objects_data().Properties().Select(p => (JObject)p.Value).FirstOrDefault(o => (int?)o["_class_id"] == hero_id);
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
