// Stand-in for the game's server, shop and events: purchases with real money are refused (the store's answer is
// checked by nobody here, so verify_purchase never grants), purchases with gold are applied to the account as the
// client computes them (buy_money, buy_premium_account and add_gold come along as turbo commands; buy_shield is
// answered), and the server-configured actions of data/actions.json are sent at login.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		public partial class Account
		{
			// the store transactions the client opened (create_transaction) and how each ended
			public readonly List<string> transactions = new List<string>();
			// the actions whose start the server has made (their counters set)
			public readonly List<string> started_actions = new List<string>();
			// each action's end time, set at the first login that sends it
			public readonly Dictionary<string, long> action_ends = new Dictionary<string, long>();
		}

		JObject _shared_config;
		JObject shared_config
		{
			get { return _shared_config ?? (_shared_config = JObject.Parse(File.ReadAllText(Path.Combine(data_folder, "shared_config.json")))); }
		}


		// a reward of the package's form ({"create": [{"roll": 0, "items": [{"item": "gold", "q": -10}]}]}) on the user:
		// null when a cost is more than the user has
		static JObject apply_reward(JObject user, JToken reward, string action)
		{
			var items = reward[action].SelectMany(roll => roll["items"]).ToList();
			foreach (var item in items)
			{
				var key = (string)item["item"];
				var q = (long)item["q"];
				if (q < 0 && (key == "gold" || key == "money") && (long)user[key] + q < 0) return null;
			}
			foreach (var item in items)
			{
				var key = (string)item["item"];
				var q = (long)item["q"];
				if (key == "shield_time" || key == "premium_time")
					user[key] = Math.Max(now, (long?)user[key] ?? 0) + q;
				else if (user[key] != null)
					user[key] = (long)user[key] + q;
			}
			return user;
		}

		// the gold of a reward: each request brings the client's money and experience (Server.take_user), not its gold
		static void add_reward_gold(Account account, JToken reward, string action)
		{
			foreach (var item in reward?[action]?.SelectMany(roll => roll["items"]) ?? Enumerable.Empty<JToken>())
				if ((string)item["item"] == "gold") account.user["gold"] = (long)account.user["gold"] + (long)item["q"];
		}

		// the store's purchase starts only once the server has the transaction
		JObject cmd_create_transaction(Dictionary<string, string> form, Account account)
		{
			account.transactions.Add(form["item"] + ": created");
			return new JObject();
		}

		JObject cmd_fail_transaction(Dictionary<string, string> form, Account account)
		{
			account.transactions.Add("failed: " + form["data"]);
			return new JObject();
		}

		// the store's receipts are not checked here, so none is rewarded: each is listed as not consumed
		JObject cmd_verify_purchase(Dictionary<string, string> form, Account account)
		{
			var rewarded = new JArray();
			foreach (var purchase in JObject.Parse(form["purchases"]).Properties())
			{
				var p = JObject.Parse((string)purchase.Value);
				rewarded.Add(new JObject { { "product_id", p["product_id"] }, { "order_id", p["order_id"] }, { "is_consumed", false } });
				account.transactions.Add((string)p["product_id"] + ": not verified");
			}
			return new JObject { { "google_iab_purchases_rewarded", rewarded } };
		}

		// a shield for gold: the client sends it and reads the user back
		JObject cmd_buy_shield(Dictionary<string, string> form, Account account)
		{
			var shield = shared_config["shields"][form["key"]];
			if (shield == null || apply_reward(account.user, shield["reward"], "create") == null) return new JObject();
			return new JObject { { "user", account.user } };
		}

		// money bought with gold (ResourceDialogItem → buy_resource, sent as buy_money), at the package's rate for the HQ level
		void turbo_buy_money(Dictionary<string, string> data, Account account)
		{
			var money = long.Parse(data["money"]);
			var rates = (JArray)shared_config["gold_to_money"];
			var rate = (int)rates[Math.Max(0, Math.Min((int)account.user["hq_level"] - 1, rates.Count - 1))];
			var gold = (long)Math.Ceiling(money / (double)rate);
			if (gold > (long)account.user["gold"]) return;
			account.user["money"] = Math.Min((long)account.user["money"] + money, (long)account.user["max_money"]);
			account.user["gold"] = (long)account.user["gold"] - gold;
		}

		void turbo_buy_premium_account(Dictionary<string, string> data, Account account)
		{
			var premium = shared_config["premium_accounts"][data["key"]];
			string action;
			if (premium != null) apply_reward(account.user, premium["reward"], data.TryGetValue("action_key", out action) ? action : "create");
		}

		// a tutorial gold pack (a good with "tutorial"), or any pack for a tester (the dev dialog's add gold), given
		// without a payment
		void turbo_add_gold(Dictionary<string, string> data, Account account)
		{
			var good = shared_config["goods"][data["key"]];
			if (good != null && (good["tutorial"] != null || (int?)account.user["role"] == 1)) add_reward_gold(account, good["reward"], "create");
		}
		// the server-configured actions (data/actions.json) that the setting ACTIONS names ("all", or names with commas),
		// each with its end time (kept from the first login that sends it); the user counters of one the server starts
		// itself are set as it starts
		void more_login_shop(JObject response, Dictionary<string, string> form, Account account)
		{
			var names = setting("ACTIONS");
			if (account == null || response["user"] == null) return;
			if (string.IsNullOrEmpty(names)) return;
			var wanted = names.Split(',').Select(n => n.Trim()).ToList();
			var actions = new JObject();
			foreach (var action in JObject.Parse(File.ReadAllText(Path.Combine(data_folder, "actions.json"))).Properties())
			{
				if (action.Name.StartsWith("_") || (!wanted.Contains("all") && !wanted.Contains(action.Name))) continue;
				account.action_ends.TryAdd(action.Name, now + (long)action.Value["duration"]);
				actions[action.Name] = new JObject { { "id", action.Value["id"] }, { "end_time", account.action_ends[action.Name] } };
				if (action.Value["counters"] != null && !account.started_actions.Contains(action.Name))
				{
					account.started_actions.Add(action.Name);
					set_counters(account, (JObject)action.Value["counters"]);
				}
			}
			response["actions"] = actions;
			// the answer holds a copy of the user
			response["user"]["counters"] = account.user["counters"];
		}

		static void set_counters(Account account, JObject values)
		{
			var counters = JObject.Parse((string)account.user["counters"] ?? "{}");
			foreach (var value in values.Properties())
				counters[value.Name] = value.Value.Type == JTokenType.Integer ? now + (long)value.Value : value.Value;
			account.user["counters"] = counters.ToString(Newtonsoft.Json.Formatting.None);
		}

		JObject action_config(string name)
		{
			return (JObject)shared_config["actions"][name];
		}

		// a user counter as the client writes it
		static void keep_counter(Account account, string name, JToken value)
		{
			var counters = JObject.Parse((string)account.user["counters"] ?? "{}");
			counters[name] = value;
			account.user["counters"] = counters.ToString(Newtonsoft.Json.Formatting.None);
		}

		// an action sent with the logins whose end time is ahead
		static bool action_running(Account account, string name)
		{
			long end;
			return account.action_ends.TryGetValue(name, out end) && end > now;
		}

		// the ancient hero's offer ended (its counter at the action's end time)
		void turbo_update_ancient_hero_action_time(Dictionary<string, string> data, Account account)
		{
			keep_counter(account, (string)action_config("ancient_hero_action")["user_counter_name"], long.Parse(data["time"]));
		}

		// the treasure pyramid started: its end time, active_time from now
		void turbo_update_treasure_pyramid_active_time(Dictionary<string, string> data, Account account)
		{
			var config = action_config("treasure_pyramid_action");
			keep_counter(account, (string)config["user_counter_name"], long.Parse(data["tm"]) + (long)config["active_time"]);
		}

		// a blitzkrieg step's reward (the client counts it as taken in the user's counters)
		void turbo_reward_blitzkrieg_action(Dictionary<string, string> data, Account account)
		{
			add_reward_gold(account, action_config("blitzkrieg_action")["reward"], data["reward"]);
			var counter = (string)action_config("blitzkrieg_action")["user_counter_name"];
			var taken = (string)JObject.Parse((string)account.user["counters"] ?? "{}")[counter];
			set_counters(account, new JObject { { counter, string.IsNullOrEmpty(taken) ? data["reward"] : taken + "," + data["reward"] } });
		}

		// hot discounts: the next offer after a bought pack, for an hour
		JObject cmd_start_hot_discounts_action(Dictionary<string, string> form, Account account)
		{
			set_counters(account, new JObject { { (string)action_config("hot_discounts")["user_counter_name"], 3600 }, { "hot_discounts_offer_key", form["offer_key"] }, { "hot_discounts_bonus_key", form["bonus_key"] } });
			return new JObject { { "user", account.user } };
		}

		void turbo_stop_hot_discounts_action(Dictionary<string, string> data, Account account)
		{
			var counters = JObject.Parse((string)account.user["counters"]);
			counters[(string)action_config("hot_discounts")["user_counter_name"]] = 0;
			account.user["counters"] = counters.ToString(Newtonsoft.Json.Formatting.None);
		}

		// the shop monitor: after a failed purchase, the pack offered again with a bonus, for an hour
		JObject cmd_start_shop_monitor_action(Dictionary<string, string> form, Account account)
		{
			set_counters(account, new JObject { { (string)action_config("shop_monitor")["user_counter_name"], 3600 }, { "shop_monitor_key", form["offer_key"] } });
			return new JObject { { "user", account.user } };
		}

		JObject cmd_stop_shop_monitor_action(Dictionary<string, string> form, Account account)
		{
			var counters = JObject.Parse((string)account.user["counters"]);
			counters[(string)action_config("shop_monitor")["user_counter_name"]] = 0;
			account.user["counters"] = counters.ToString(Newtonsoft.Json.Formatting.None);
			return new JObject { { "user", account.user } };
		}

		// St. Nicholas' gift: its gold, once (the flag in tutorial_flag)
		JObject cmd_reward_st_nikolay_action(Dictionary<string, string> form, Account account)
		{
			var flag = (long)shared_config["st_nikolay_flag"];
			if (((long)account.user["tutorial_flag"] & flag) == 0)
			{
				apply_reward(account.user, action_config("st_nikolay")["reward"], "give_reward");
				account.user["tutorial_flag"] = (long)account.user["tutorial_flag"] | flag;
			}
			return new JObject { { "user", account.user } };
		}

		// the premium account gift (computed by the client): its premium time, once
		void turbo_premium_account_action(Dictionary<string, string> data, Account account)
		{
			apply_reward(account.user, action_config("premium_account")["reward"], "give_reward");
			account.user["tutorial_flag"] = (long)account.user["tutorial_flag"] | (long)shared_config["premium_account_flag"];
		}
	}
}
