// Stand-in for the game's server, heroes and items: the account follows the hero and item commands the client
// computes itself (TurboProcessor.process_local_*, HeroesManager, ItemsCooldownManager, DropManager), so that a later
// login brings them: a hero's upgrade, power-up, heal and the tester's level-up; relics bought with gold, an item
// used on a building, a cooldown removed with gold, inventory slots bought, a relic pack opened and a battle's drop.
// The money comes with each request (Server.take_user); the gold and the items are counted here from data/ and what
// the command sends. What the client draws (a pack's relics, a drop, a power-up's success) is drawn with the seed the
// command carries, one step a draw, as RewardManager.random_in_interval draws it.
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
			// the hero setting (HERO=none|resting) has been read: at the player's first login
			public bool hero_set;
		}

		JObject class_of(int class_id)
		{
			return objects_json().Properties().Select(p => (JObject)p.Value).FirstOrDefault(o => (int?)o["_class_id"] == class_id);
		}

		JObject hero_of(Account account, Dictionary<string, string> data)
		{
			return (account.sections["heroes"] as JArray)?.Cast<JObject>().FirstOrDefault(h => (string)h["hero_id"] == data["hero_id"]);
		}

		static int random_in_interval(Account account, ref int seed, int min, int max)
		{
			var res = Math.Abs(((512516 + (int)account.user["id"]) * seed + 12345) & 251251689);
			seed++;
			return res % (max - min + 1) + min;
		}

		// a reward's action as RewardRoll gives it: a roll of 0 gives all its items, another draws an index, which
		// gives those whose min..max hold it
		static Dictionary<string, int> roll(Account account, JToken reward, string action, ref int seed, int multiplier = 1)
		{
			var drop = new Dictionary<string, int>();
			foreach (var r in reward?[action] ?? new JArray())
			{
				var index = (int)r["roll"] == 0 ? -1 : random_in_interval(account, ref seed, 0, (int)r["roll"]);
				foreach (var item in r["items"])
					if (index < 0 || (index >= ((int?)item["min"] ?? 0) && index <= ((int?)item["max"] ?? 0)))
						drop[(string)item["item"]] = drop.GetValueOrDefault((string)item["item"]) + (int)item["q"] * multiplier;
			}
			return drop;
		}

		static Dictionary<string, int> roll(Account account, JToken reward, string action, int multiplier = 1)
		{
			var seed = 0;
			return roll(account, reward, action, ref seed, multiplier);
		}

		// a drop on the account: its gold, inventory size and items (the money comes with the request)
		void take(Account account, Dictionary<string, int> drop)
		{
			var objects = objects_json();
			foreach (var item in drop)
				if (item.Key == "gold" || item.Key == "inventory_size") account.user[item.Key] = (long)account.user[item.Key] + item.Value;
				else if (objects[item.Key] != null) add_count(account, (int)objects[item.Key]["_class_id"], item.Value);
		}

		static void add_count(Account account, int item_id, int count)
		{
			var item = account.items.Cast<JObject>().FirstOrDefault(i => (int)i["item_id"] == item_id);
			if (item == null) account.items.Add(item = new JObject { { "item_id", item_id }, { "count", 0 } });
			item["count"] = Math.Max(0, (int)item["count"] + count);
		}

		// DropManager.process_drop_item: one of the first item dropped; a countless scroll, at a level drawn from
		// items_drop_config's "levels", that the player owns at max_scroll_level (one of its "_static_id") is exchanged
		// (its "exchange" reward), and the next item is taken
		void take_dropped(Account account, Dictionary<string, int> drop, ref int seed)
		{
			var objects = objects_json();
			foreach (var name in drop.Keys.Where(k => objects[k] != null))
			{
				var scroll = objects[name];
				if ((bool?)scroll["_countless"] == true)
				{
					var level = int.Parse(roll(account, shared_config["items_drop_config"]["levels"]["reward"], "pick", ref seed).Keys.First());
					if (level > 1) scroll = objects[name + "Level" + level];
					var owned = account.items.Cast<JObject>().Select(i => class_of((int)i["item_id"]))
						.FirstOrDefault(c => c != null && (string)c["_item_category"] == "inventory" && (int?)c["_static_id"] == (int?)scroll["_static_id"]);
					if (owned != null && (int?)owned["_level"] >= (int)shared_config["max_scroll_level"])
					{
						take(account, roll(account, scroll["_costs"], "exchange", ref seed));
						continue;
					}
				}
				add_count(account, (int)scroll["_class_id"], 1);
				return;
			}
		}

		// the hero's upgrade: its level's cost (the hero's upgrade class of upgrades.json, "create_<level - 1>"), the
		// experience set to the level's threshold, the next level
		void turbo_upgrade_hero(Dictionary<string, string> data, Account account)
		{
			var hero = hero_of(account, data);
			if (hero == null) return;
			var upgrade_id = (int)class_of((int)hero["hero_id"])["_upgrade"];
			var upgrade = data_file("upgrades").Properties().Select(p => p.Value).First(u => (int?)u["_class_id"] == upgrade_id);
			take(account, roll(account, upgrade["_costs"], "create_" + ((int)hero["level"] - 1)));
			turbo_lvlup_hero(data, account);
			hero["level"] = (int)hero["level"] + 1;
		}

		// the tester's level-up: the hero's experience filled to its level's threshold (the class's "_levels")
		void turbo_lvlup_hero(Dictionary<string, string> data, Account account)
		{
			var hero = hero_of(account, data);
			if (hero == null) return;
			var levels = (JArray)class_of((int)hero["hero_id"])["_levels"];
			hero["exp"] = levels[Math.Min((int)hero["level"], levels.Count - 1)];
		}

		void turbo_heal_hero(Dictionary<string, string> data, Account account)
		{
			var hero = hero_of(account, data);
			if (hero == null) return;
			account.user["gold"] = (long)account.user["gold"] - long.Parse(data["gold"]);
			hero["time"] = now;
		}

		// a power-up: the scrolls bought for gold first (count_to_buy), one spent; drawn against the chance of the hero's
		// power-up level, a success counts an upgrade, and the level's count of them raises the power-up
		void turbo_powerup_hero(Dictionary<string, string> data, Account account)
		{
			var hero = hero_of(account, data);
			if (hero == null) return;
			var seed = int.Parse(data["seed"]);
			var costs = shared_config["hero_powerup_costs"];
			if (data.ContainsKey("count_to_buy"))
				take(account, roll(account, objects_json()["AncientHeroScroll"]["_costs"], "create", ref seed, int.Parse(data["count_to_buy"])));
			take(account, roll(account, costs, "create_0", ref seed));
			var chances = (JArray)shared_config["hero_powerup_chance"];
			var powerup = (int)hero["powerup"];
			if (random_in_interval(account, ref seed, 0, 100) > (int)chances[Math.Min(powerup, chances.Count - 1)]) return;
			int scrolls;
			if (!roll(account, costs, "create_" + powerup).TryGetValue("AncientHeroScroll", out scrolls)) return;
			var spent = ((int?)hero["upgrades_spent"] ?? 0) + 1;
			hero["upgrades_spent"] = spent >= Math.Abs(scrolls) ? 0 : spent;
			if (spent >= Math.Abs(scrolls)) hero["powerup"] = powerup + 1;
		}

		// relics bought with gold: the item's "create" cost, item_amount times; the offers' counters as the client sets
		// them: a pack ends the treasure pyramid (TreasurePyramidActionManager: its discounted pack, or any while it is
		// not running), the discounted relic uses up the familiarity with relics (FamiliarityWithRelicsActionManager)
		void turbo_buy_scroll(Dictionary<string, string> data, Account account)
		{
			var item = class_of(int.Parse(data["item_id"]));
			if (item == null) return;
			take(account, roll(account, item["_costs"], "create", int.Parse(data["item_amount"])));
			var pyramid = action_config("treasure_pyramid_action");
			var relics = action_config("familiarity_with_relics");
			var counters = JObject.Parse((string)account.user["counters"] ?? "{}");
			var pyramid_running = action_running(account, "treasure_pyramid_action") && now - (long)account.user["register_time"] > (long)pyramid["delay_before_activation"]
				&& ((long?)counters[(string)pyramid["user_counter_name"]] ?? int.MaxValue) > now;
			if (account.action_ends.ContainsKey("treasure_pyramid_action") && (bool?)item["_is_pack"] == true && (!pyramid_running || (int)item["_class_id"] == (int)pyramid["discounted_item_id"]))
				keep_counter(account, (string)pyramid["user_counter_name"], 0);
			if (action_running(account, "familiarity_with_relics") && (long)account.user["hq_level"] >= (long)relics["required_hq_level"] && (int)item["_class_id"] == (int)relics["discounted_item_id"])
				keep_counter(account, (string)relics["user_counter_name"], true);
		}

		// the ancient hero's offer: its reward (gold for the scrolls)
		void turbo_reward_ancient_hero_action(Dictionary<string, string> data, Account account)
		{
			take(account, roll(account, action_config("ancient_hero_action")["reward"], "give_reward"));
		}

		// an item used on a building: one less, and the building's timer shorter by the item's "_stage_length"
		void turbo_use_item_on_object(Dictionary<string, string> data, Account account)
		{
			var obj = field_object(account, data);
			var item = class_of(int.Parse(data["item_id"]));
			if (obj == null || item == null) return;
			add_count(account, int.Parse(data["item_id"]), -1);
			obj["end_time"] = (long)obj["end_time"] - (long)item["_stage_length"];
		}

		// a scroll's cooldown (items_cooldown, by the class's "_static_id"): gone for its full "recharge" gold, or shorter
		// by the part of its "_countdown" that the gold sent pays
		void turbo_remove_scroll_cooldown(Dictionary<string, string> data, Account account)
		{
			var item = class_of(int.Parse(data["item_id"]));
			var cooldowns = account.sections["items_cooldown"] as JObject;
			var cooldown = cooldowns?[(string)item?["_static_id"] ?? ""];
			if (cooldown == null) return;
			var recharge = -roll(account, item["_costs"], "recharge").GetValueOrDefault("gold");
			if (!data.ContainsKey("gold"))
			{
				account.user["gold"] = (long)account.user["gold"] - recharge;
				cooldown.Parent.Remove();
				return;
			}
			var gold = int.Parse(data["gold"]);
			cooldown["end_time"] = (long)cooldown["end_time"] - (long)Math.Ceiling((double)item["_countdown"] * gold / recharge);
			account.user["gold"] = (long)account.user["gold"] - gold;
		}

		// inventory slots: the size's "create" cost, its "bonus" for each slot the client opens (itemscount)
		void turbo_buy_inventory_slots(Dictionary<string, string> data, Account account)
		{
			var slots = shared_config["inventory_slots"]["inventory_" + account.user["inventory_size"]];
			if (slots == null) return;
			take(account, roll(account, slots["reward"], "create"));
			take(account, roll(account, slots["reward"], "bonus", int.Parse(data["itemscount"])));
		}

		// a relic pack: the pack goes ("remove"), its "_relics_count" relics are drawn ("pick")
		void turbo_open_booster(Dictionary<string, string> data, Account account)
		{
			var pack = class_of(int.Parse(data["item_id"]));
			if (pack == null) return;
			var seed = int.Parse(data["seed"]);
			take(account, roll(account, pack["_reward"], "remove", ref seed));
			var count = (int)pack["_relics_count"];
			if ((bool?)pack["_drop_epic_scroll"] == true)
			{
				take_dropped(account, roll(account, pack["_reward"], "get", ref seed), ref seed);
				count--;
			}
			for (var i = 0; i < count; i++) take_dropped(account, roll(account, pack["_reward"], "pick", ref seed), ref seed);
		}

		// a drop (a chest of a building, or of a PvE level won with three stars): drawn from items_drop_config's rarity
		// level, the PvE level's or the headquarters' ("hq_rarity_levels")
		void turbo_try_drop(Dictionary<string, string> data, Account account)
		{
			int pve_id, hq_level, rarity;
			int.TryParse(data.GetValueOrDefault("pve_level"), out pve_id);
			int.TryParse(data.GetValueOrDefault("hq_level"), out hq_level);
			var group = "default";
			if (pve_id > 0)
			{
				var level = data_file("pve").Properties().Select(p => p.Value).First(l => (int)l["id"] == pve_id);
				rarity = (int)level["drop_rarity_level"];
				group = (string)level["drop_group"];
			}
			else if (hq_level > 0)
			{
				var levels = shared_config["hq_rarity_levels"].Select(l => (int)l).ToList();
				rarity = levels.FindIndex(l => l >= hq_level) + 1;
				if (rarity == 0) rarity = 4;
			}
			else return;
			var seed = int.Parse(data["seed"]);
			take_dropped(account, roll(account, shared_config["items_drop_config"]["rarity_level" + rarity]["reward"], group, ref seed), ref seed);
		}
	}
}
