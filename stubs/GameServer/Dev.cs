// Stand-in for the game's server: the developer's commands (cheat_action; add_gold, a turbo command, in Shop.cs) on
// the account's state, and the tester setting (GAME_SERVER_TESTER=1 makes the new player a tester: role 1, the client's Config.is_dev).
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
			// the dev's reset rebuilt the account: the client's requests speak of the old player (his money and
			// experience) until it logs in again (Server.take_user)
			public bool reset;
		}

		// a new player (check_user's auth_data) is a tester while the setting holds
		void make_tester(string command, JObject response)
		{
			if (command != "check_user" || setting("tester") != "1" || response["auth_data"] == null) return;
			lock (accounts) accounts[(string)response["auth_data"]["user_id"]].user["role"] = 1;
		}

		JObject cmd_cheat_action(Dictionary<string, string> form, Account account)
		{
			if (account == null) return new JObject { { "relogin", true } };
			string action;
			form.TryGetValue("action", out action);
			switch (action)
			{
				case "lvlup":
					// the experience the new level starts at (shared_config's "levels": the experience each level ends at)
					account.user["exp"] = System.Math.Max((long)account.user["exp"], (long)shared_config["levels"][(int)account.user["level"]]);
					account.user["level"] = (int)account.user["level"] + 1;
					return new JObject { { "user", account.user.DeepClone() } };
				case "reset":
					// the player's account starts again from data/start.json (the client asks to restart)
					var start = JObject.Parse(File.ReadAllText(Path.Combine(data_folder, "start.json")));
					var user = (JObject)start["user"];
					foreach (var key in new[] { "id", "user_id", "register_time", "role" })
						if (account.user[key] != null) user[key] = account.user[key];
					account.user = user;
					account.field = (JArray)start["field"];
					account.next_object_id = 1;
					foreach (JObject obj in account.field) obj["id"] = account.next_object_id++;
					account.sections = new JObject();
					foreach (var section in start.Properties().Where(p => p.Name != "user" && p.Name != "field")) account.sections[section.Name] = section.Value;
					account.items = (JArray)(account.sections["items"] ?? (account.sections["items"] = new JArray()));
					army_start(account);
					account.quests = new JArray();
					account.reset = true;
					return new JObject();
				case "unlock_all_pve":
					// every PvE level of the account (Battle.cs) completed with three stars
					foreach (JObject level in pve_of(account))
					{
						level["completed"] = 1;
						level["stars"] = 3;
					}
					return new JObject { { "pve", pve_of(account).DeepClone() } };
			}
			return new JObject { { "error", "unknown cheat " + action } };
		}

		// the client's login after the reset: its requests speak of the new player again
		void more_login_dev(JObject response, Dictionary<string, string> form, Account account)
		{
			if (account != null) account.reset = false;
		}

		// set_object_level is computed by the client (a turbo command): the account's base takes the level's class
		void turbo_cheat_action(Dictionary<string, string> data, Account account)
		{
			string action, id, level_text;
			if (!data.TryGetValue("action", out action) || action != "set_object_level") return;
			if (!data.TryGetValue("object_id", out id) || !data.TryGetValue("level", out level_text)) return;
			foreach (JObject obj in account.field.Where(o => (string)o["id"] == id))
			{
				// a level is a class of its own: "HumanExtractor", "HumanExtractorLevel2", ...
				var name = (string)obj["class"];
				if (name.Contains("Level")) name = name.Substring(0, name.IndexOf("Level"));
				var level = int.Parse(level_text);
				obj["class"] = level > 1 ? name + "Level" + level : name;
			}
		}

		// the dev's attack on a player by id (AttackDialog on_attack_by_id): that one of the other players, at no cost
		JObject cmd_attack_user(Dictionary<string, string> form, Account account)
		{
			if (account == null) return new JObject { { "relogin", true } };
			string id;
			form.TryGetValue("attack_user_id", out id);
			var player = ((JArray)world["players"]).FirstOrDefault(p => (string)p["user"]["user_id"] == id);
			if (player == null) return new JObject { { "error", "no such user " + id } };
			return opponent_answer(account, full_user((JObject)player["user"].DeepClone()), (JArray)player["field"]);
		}
	}
}
