// Stand-in for the game's server: the quest and tutorial commands. The client computes the quests itself
// (quest_accept, inc_quest, quest_complete, quest_skip, quest_reward, reset_quest, claim_quest_chain_reward and
// tutorial_complite are TurboProcessor.process_local_* and reach the server in a flush), so the server keeps
// the gold of their rewards (their money and experience come with each request) and what it decides: the quests it
// hands the player at login (none saved: the client keeps them for the run), whether a new player is in the tutorial
// (setting TUTORIAL), how long ago he registered (setting PLAYER_DAYS) and the tutorial flags.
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
			// the quests as the client loads them ({id, complited, c1..cN, end_time}); none at the start, the client starts them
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
			var config = JObject.Parse(File.ReadAllText(Path.Combine(data_folder, "shared_config.json")));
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

		// a quest's "complete" reward (data/quests.json)
		void turbo_quest_reward(Dictionary<string, string> data, Account account)
		{
			var quest = data_file("quests").Properties().Select(p => p.Value).FirstOrDefault(q => (string)q["_class_id"] == data["quest_id"]);
			if (quest != null) add_reward_gold(account, quest["_rewards"], "complete");
		}

		// a chain's reward for the player's league (its number from 1, as the client keys it by the quests' difficulty)
		void turbo_claim_quest_chain_reward(Dictionary<string, string> data, Account account)
		{
			var chain = shared_config["quest_chains_order"].FirstOrDefault(c => (string)c["quest_group"] == data["quest_group"]);
			var league = shared_config["leagues_ratings"].Count(r => (int)account.user["rating"] >= (int)r);
			if (chain != null) add_reward_gold(account, chain["reward"], league.ToString());
		}
	}
}
