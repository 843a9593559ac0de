// Stand-in for the game's server: the quest and tutorial commands. The client computes the quests itself
// (quest_accept, inc_quest, quest_complete, quest_skip, quest_reward, reset_quest, claim_quest_chain_reward and
// replace_quest, tutorial_complite are TurboProcessor.process_local_* and reach the server in a flush), so the server
// keeps the quests as they send them (the login hands them back), the gold of a reward once (their money and
// experience come with each request) and what it decides: whether a new player is in the tutorial (setting TUTORIAL),
// how long ago he registered (setting PLAYER_DAYS) and the tutorial flags.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		public partial class Account
		{
			// the quests as the client loads them ({id, complited, c1..cN, end_time}, a daily one's db_id, difficulty and
			// data too); none at the start, the client starts them
			public JArray quests = new JArray();
			public bool registered_before, new_to_tutorial;
		}

		// what the login answer carries for the quests and the tutorial
		void more_login_quests(JObject response, Dictionary<string, string> form, Account account)
		{
			if (account == null) return;
			response["quests"] = account.quests;
			// a player who registered some days ago (setting PLAYER_DAYS=N): the daily quests are open to him
			int days;
			if (int.TryParse(setting("PLAYER_DAYS"), out days) && !account.registered_before)
			{
				account.user["register_time"] = (long)account.user["register_time"] - days * 86400L;
				account.registered_before = true;
			}
			response["user"]["register_time"] = account.user["register_time"];
			// a new player (setting TUTORIAL=1 or tasks): no tutorial done yet (the start's flag is a player's past it)
			if ((setting("TUTORIAL") == "1" || setting("TUTORIAL") == "tasks") && !account.new_to_tutorial)
			{
				account.user["tutorial_flag"] = 0;
				response["user"]["tutorial_flag"] = 0;
				account.new_to_tutorial = true;
				// with tasks he has won the tutorial's two maps, not the third (its quest and task wait for it)
				if (setting("TUTORIAL") == "tasks") not_won(account, 3);
			}
			// in the tutorial (TUTORIAL=1) until the client says the tutorial is done; with tasks he has left its first run
			if (setting("TUTORIAL") == "1" && ((int)account.user["tutorial_flag"] & tutorial_bit("tutorial_finish")) == 0)
			{
				response["start_tutorial"] = true;
				// nobody has attacked a player in his tutorial: no defence report over its first tasks
				if (account.battle_log == null) account.battle_log = new JObject();
				response.Remove("attack_list");
				// the scripted first battle (WarTask1) ends when its base is destroyed: the start base without the
				// traps and the cache, which its units do not attack; return_home brings the whole base
				var war_base = new JArray(account.field.Where(o => !((string)o["class"]).Contains("Trap") && !((string)o["class"]).Contains("Cache")).Select(o => o.DeepClone()));
				response["field"]["content"] = war_base;
				// his army is the tutorial's alone: the start's gunners and tanks are a player's past it (Task5 trains
				// shockers up to the camp's room)
				foreach (var unit in account.items.Where(i => (int)i["item_id"] == 1101 || (int)i["item_id"] == 1102).ToList()) unit.Remove();
				// the first defence (Task2) deploys the new player's shockers (tagged unit1), the first attack (Task3) his
				// tutorial damastors (unit6; hidden until their dropship lands: shared_config's tutorial_exludes_unit_ids)
				if (!account.items.Any(i => (int)i["item_id"] == 1103)) account.items.Add(new JObject { { "item_id", 1103 }, { "count", 2 } });
				if (!account.items.Any(i => (int)i["item_id"] == 1104)) account.items.Add(new JObject { { "item_id", 1104 }, { "count", 3 } });
				response["items"] = account.items.DeepClone();
				// nor has he won a PvE level yet: the first attack (Task3) is on the first map
				not_won(account, 1);
				// his PvE progress comes with the login: Task3 opens the attack map over its own prompt, and a map still
				// loading its levels shows again only if it is the top dialog
				response["pve"] = pve_of(account).DeepClone();
			}
		}

		// the PvE levels from the first given on not won yet, their loot whole
		void not_won(Account account, int first)
		{
			foreach (JObject level in pve_of(account).Where(l => (int)l["level_id"] >= first))
			{
				level["stars"] = 0;
				level["completed"] = 0;
				level["money"] = data_file("pve").Properties().Select(p => (JObject)p.Value).First(l => (int)l["id"] == (int)level["level_id"])["money"];
			}
		}

		// a bit of the user's tutorial_flag, as shared_config names it
		int tutorial_bit(string name)
		{
			var config = data_file("shared_config");
			return config[name] == null ? 0 : (int)config[name];
		}

		JObject cmd_update_tutorial_flag(Dictionary<string, string> form, Account account)
		{
			string name;
			if (account != null && form.TryGetValue("tutorial_flag", out name))
				account.user["tutorial_flag"] = (int)account.user["tutorial_flag"] | tutorial_bit(name);
			return new JObject();
		}

		// the end of the first-run tutorial (Task5): the flag's tutorial_finish bit, so a later login is a plain player's
		void turbo_tutorial_complite(Dictionary<string, string> data, Account account)
		{
			account.user["tutorial_flag"] = (int)account.user["tutorial_flag"] | tutorial_bit("tutorial_finish");
		}

		JObject cmd_training_attack_tutorial_flag(Dictionary<string, string> form, Account account)
		{
			if (account != null)
				account.user["tutorial_flag"] = (int)account.user["tutorial_flag"] | tutorial_bit("training_attack_tutorial_flag");
			return new JObject();
		}

		// a quest of data/quests.json by its class id
		JToken quest_class(string id)
		{
			return data_file("quests").Properties().Select(p => p.Value).FirstOrDefault(q => (string)q["_class_id"] == id);
		}

		// the account's quest a command names (the last of its id; a daily one's db_id where the command gives it)
		JObject account_quest(Account account, Dictionary<string, string> data)
		{
			string db_id;
			data.TryGetValue("db_id", out db_id);
			return account.quests.Cast<JObject>().LastOrDefault(q => (string)q["id"] == data["quest_id"] && (db_id == null || (string)q["db_id"] == db_id));
		}

		// the same, started here if the client never sent its start (a quest skipped as done at its start)
		JObject kept_quest(Account account, Dictionary<string, string> data)
		{
			if (account_quest(account, data) == null) turbo_quest_accept(data, account);
			return account_quest(account, data);
		}

		// a quest started: its counters at 0; a daily one (type 2) with the client's db_id and data, its chain's difficulty
		// (else the league's) and its end a "_duration" after the last daily quest's end (else after the command)
		void turbo_quest_accept(Dictionary<string, string> data, Account account)
		{
			var quest = quest_class(data["quest_id"]);
			if (quest == null || account_quest(account, data) != null || ((int)quest["_type"] == 2 && !data.ContainsKey("db_id"))) return;
			var entry = new JObject { { "id", int.Parse(data["quest_id"]) }, { "complited", 0 }, { "end_time", 0 } };
			var goals = quest["_goals"] as JArray;
			for (var i = 1; i <= (goals == null ? 1 : goals.Count); i++) entry["c" + i] = 0;
			if ((int)quest["_type"] == 2)
			{
				var daily = account.quests.Cast<JObject>().Where(q => q["db_id"] != null).ToList();
				var chain = daily.LastOrDefault(q => (string)quest_class((string)q["id"])?["_group"] == (string)quest["_group"]);
				var last = daily.Select(q => (long)q["end_time"]).DefaultIfEmpty(0).Max();
				string text;
				entry["db_id"] = int.Parse(data["db_id"]);
				entry["difficulty"] = chain != null ? chain["difficulty"] : shared_config["leagues_ratings"].Count(r => (int)account.user["rating"] >= (int)r) - 1;
				entry["data"] = data.TryGetValue("data", out text) ? text : "{}";
				entry["end_time"] = (last > 0 ? last : long.Parse(data["tm"])) + (long)quest["_duration"];
			}
			account.quests.Add(entry);
		}

		// a goal's counter ("counter": the goal's number from 1) takes the count ("add") or rises to it ("set")
		void turbo_inc_quest(Dictionary<string, string> data, Account account)
		{
			var quest = kept_quest(account, data);
			if (quest == null) return;
			var key = "c" + data["counter"];
			var count = int.Parse(data["count"]);
			quest[key] = data["inc_type"] == "add" ? (int)quest[key] + count : System.Math.Max((int)quest[key], count);
		}

		void turbo_reset_quest(Dictionary<string, string> data, Account account)
		{
			var quest = kept_quest(account, data);
			if (quest != null)
				foreach (var counter in quest.Properties().Where(p => p.Name.StartsWith("c") && p.Name != "complited").ToList()) counter.Value = 0;
		}

		void turbo_quest_complete(Dictionary<string, string> data, Account account)
		{
			var quest = kept_quest(account, data);
			if (quest != null) quest["complited"] = 1;
		}

		// a skipped quest is done; a daily one is completed, ending now
		void turbo_quest_skip(Dictionary<string, string> data, Account account)
		{
			var quest = kept_quest(account, data);
			if (quest == null) return;
			quest["complited"] = quest["db_id"] == null ? 2 : 1;
			if (quest["db_id"] != null) quest["end_time"] = long.Parse(data["tm"]);
		}

		// the dev's replacement of a daily quest: the first one of the old id not completed goes (the new one's accept follows)
		void turbo_replace_quest(Dictionary<string, string> data, Account account)
		{
			account.quests.Cast<JObject>().FirstOrDefault(q => (string)q["id"] == data["old_quest_id"] && (int)q["complited"] == 0)?.Remove();
		}

		// a quest's "complete" reward (data/quests.json), paid once: the quest is then done
		void turbo_quest_reward(Dictionary<string, string> data, Account account)
		{
			var quest = quest_class(data["quest_id"]);
			var entry = kept_quest(account, data);
			if (quest == null || (int)entry["complited"] == 2) return;
			add_reward_gold(account, quest["_rewards"], "complete");
			entry["complited"] = 2;
		}

		// a chain's reward for the player's league (its number from 1, as the client keys it by the quests' difficulty)
		void turbo_claim_quest_chain_reward(Dictionary<string, string> data, Account account)
		{
			var chain = shared_config["quest_chains_order"].FirstOrDefault(c => (string)c["quest_group"] == data["quest_group"]);
			var league = shared_config["leagues_ratings"].Count(r => (int)account.user["rating"] >= (int)r);
			if (chain != null) add_reward_gold(account, chain["reward"], league.ToString());
			// the chain's quests are done
			foreach (var quest in account.quests.Cast<JObject>().Where(q => (string)quest_class((string)q["id"])?["_group"] == data["quest_group"])) quest["complited"] = 2;
		}
	}
}
