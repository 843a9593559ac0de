// Stand-in for the game's server: the developer's commands (cheat_action, add_gold) on the account's state,
// and the tester setting (GAME_SERVER_TESTER=1 makes the new player a tester: role 1, the client's Config.is_dev).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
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
					account.user["level"] = (int)account.user["level"] + 1;
					account.user["exp"] = 0;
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
					return new JObject();
				case "unlock_all_pve":
					// every PvE level of pve.json completed with three stars
					var levels = new JArray();
					foreach (var level in JObject.Parse(File.ReadAllText(Path.Combine(data_folder, "pve.json"))).Properties())
						levels.Add(new JObject { { "level_id", level.Value["id"] }, { "stars", 3 }, { "completed", 1 }, { "money", 0 }, { "friends", "" } });
					return new JObject { { "pve", levels } };
				case "set_object_level":
					// the client sets the level itself; the account's base keeps it
					string id, level_text;
					if (form.TryGetValue("object_id", out id) && form.TryGetValue("level", out level_text))
						foreach (JObject obj in account.field.Where(o => (string)o["id"] == id))
						{
							// a level is a class of its own: "HumanHg", "HumanHgLevel2", ...
							var name = (string)obj["class"];
							if (name.Contains("Level")) name = name.Substring(0, name.IndexOf("Level"));
							var level = int.Parse(level_text);
							obj["class"] = level > 1 ? name + "Level" + level : name;
						}
					return new JObject();
			}
			return new JObject { { "error", "unknown cheat " + action } };
		}

		// a pack of goods given for free (the client adds its reward itself); the account gets the gold too
		JObject cmd_add_gold(Dictionary<string, string> form, Account account)
		{
			if (account == null) return new JObject { { "relogin", true } };
			var goods = JObject.Parse(File.ReadAllText(Path.Combine(data_folder, "shared_config.json")))["goods"];
			string key;
			form.TryGetValue("key", out key);
			var pack = key == null ? null : goods[key];
			if (pack == null) return new JObject();
			foreach (var item in pack["reward"]["create"][0]["items"])
				if ((string)item["item"] == "gold" || (string)item["item"] == "money")
					account.user[(string)item["item"]] = (long)account.user[(string)item["item"]] + (long)item["q"];
			return new JObject();
		}
	}
}
