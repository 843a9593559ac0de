// Stand-in for the game's server, inbox: the messages of data/players.json ("inbox", from the other players there,
// and the administration's "admin_messages"), their count, and what accepting one gives.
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
			// the player's inbox, as the server keeps it (null until first sent)
			public JArray inbox;
			// the inbox holds the messages of data/ (setting INBOX=on when it was first made)
			public bool data_inbox;
			// the PvP battles fought before this run (setting PVP_BATTLES=N at the first login; -1 until then)
			public int pvp_before = -1;
		}

		// a player who played before: his rating (setting RATING=N) and the PvP battles he fought (setting
		// PVP_BATTLES=N), both read at his first login; the login's count_battles adds those of this run. The login's
		// answer holds a copy of the user: it gets them too
		void more_login_ratings(JObject response, Dictionary<string, string> form, Account account)
		{
			if (account == null || response["user"] == null || account.pvp_before >= 0) return;
			int rating;
			if (int.TryParse(setting("RATING"), out rating)) account.user["rating"] = rating;
			int.TryParse(setting("PVP_BATTLES"), out account.pvp_before);
			count_pvp_battles(account);
			response["user"]["rating"] = account.user["rating"];
			response["user"]["count_battles"] = account.user["count_battles"];
		}

		void more_end_attack_ratings(JObject response, Dictionary<string, string> form, Account account)
		{
			if (account != null) count_pvp_battles(account);
		}

		// the client counts them too (RateGameDialog asks for more than 3); each answer's user carries the count
		void count_pvp_battles(Account account)
		{
			account.user["count_battles"] = account.pvp_before + account.battles.Count(b => b.type == "attack");
		}

		JArray inbox_of(Account account)
		{
			if (account.inbox == null)
			{
				account.inbox = new JArray();
				// the messages of data/ for a player with messages (setting INBOX=on); the others come as they are sent
				account.data_inbox = setting("INBOX") == "on";
				foreach (JObject message in account.data_inbox ? (JArray)world["inbox"] ?? new JArray() : new JArray())
				{
					var m = new JObject { { "id", message["id"] }, { "sender_id", message["sender_id"] }, { "type", message["type"] },
						{ "time", now - (long)message["ago"] }, { "new", 1 }, { "data", message["data"] }, { "text", message["text"] } };
					// the sender's name, level and clan, from the other players
					var sender = ((JArray)world["players"]).FirstOrDefault(p => (string)p["user"]["user_id"] == (string)message["sender_id"]);
					if (sender != null)
					{
						m["name"] = sender["user"]["name"];
						m["level"] = sender["user"]["level"];
						m["clan_id"] = sender["user"]["clan_id"];
					}
					account.inbox.Add(m);
				}
			}
			return account.inbox;
		}

		// at login, for a player with messages (setting INBOX=on; the default player has none): the inbox, the time of
		// the newest message (the client loads the inbox again when it moves on) and the unread count
		void more_login_inbox(JObject response, Dictionary<string, string> form, Account account)
		{
			if (account == null || response["user"] == null) return;
			// a new version of the game is out (setting UPDATE_MODE=on): the client tells the player once
			if (setting("UPDATE_MODE") == "on") response["update_mode"] = true;
			var inbox = inbox_of(account);
			if (!account.data_inbox || inbox.Count == 0) return;
			var user = (JObject)response["user"];
			user["last_inbox_time"] = inbox.Count == 0 ? 0 : inbox.Max(m => (long)m["time"]);
			user["msg_count"] = inbox.Count(m => (int)m["new"] == 1);
			foreach (var part in cmd_load_inbox(null, account)) response[part.Key] = part.Value;
		}

		JObject cmd_load_inbox(Dictionary<string, string> form, Account account)
		{
			var admin = new JArray();
			var inbox = inbox_of(account);
			foreach (JObject message in account.data_inbox ? (JArray)world["admin_messages"] ?? new JArray() : new JArray())
				admin.Add(new JObject { { "id", message["id"] }, { "title", message["title"] }, { "text", message["text"] },
					{ "time_start", now - (long)message["ago"] }, { "time_end", now + (long)message["duration"] } });
			return new JObject { { "inbox", inbox }, { "admin_messages", admin } };
		}

		// the inbox read (computed by the client): no message is new at the next login
		void turbo_reset_msg_count(Dictionary<string, string> data, Account account)
		{
			foreach (var m in inbox_of(account)) m["new"] = 0;
			account.user["msg_count"] = 0;
		}

		// a message accepted: its reward (a tournament prize, a clan mate's gold bonus), and it leaves the inbox
		void accept(Account account, int id)
		{
			var message = inbox_of(account).FirstOrDefault(m => (int)m["id"] == id);
			if (message == null) return;
			message.Remove();
			var type = (int)message["type"];
			if (type == 9)
			{
				apply_reward(account.user, shared_config["tournament_prizes"][((string)message["data"]).Split(':')[2]]["reward"], "pick");
				level_up(account);
			}
			else if (type == 10)
			{
				// the clan tournament's prize for the place ("key:place"; the smallest prize place at or after it, else
				// 100 gold), times the player's share (the message's text), as the client shows it
				var parts = ((string)message["data"]).Split(':');
				var place = int.Parse(parts[1]);
				var prize = ((JObject)shared_config["clan_tournaments"][parts[0]]["prizes"]).Properties()
					.Where(p => int.Parse(p.Name) >= place).OrderBy(p => int.Parse(p.Name)).FirstOrDefault();
				var gold = prize == null ? 100 : (int)prize.Value["reward"]["pick"][0]["items"][0]["q"];
				account.user["gold"] = (long)account.user["gold"] + (long)System.Math.Floor(gold * double.Parse((string)message["text"], System.Globalization.CultureInfo.InvariantCulture));
			}
			else if (type == 11)
			{
				int gold;
				if (int.TryParse((string)message["data"], out gold)) account.user["gold"] = (long)account.user["gold"] + gold;
			}
		}

		// the levels the experience reaches (shared_config "levels"), each with its reward, as the client counts them
		void level_up(Account account)
		{
			var levels = (JArray)shared_config["levels"];
			var rewards = (JObject)shared_config["levels_rewards"];
			while ((int)account.user["level"] < levels.Count && (long)account.user["exp"] >= (long)levels[(int)account.user["level"]])
			{
				account.user["level"] = (int)account.user["level"] + 1;
				var reward = rewards[((int)account.user["level"]).ToString()] ?? rewards["default"];
				if (reward != null) apply_reward(account.user, reward["reward"], "pick");
			}
		}

		// the client computes the tournament prize itself; the others it sends
		void turbo_accept_inbox(Dictionary<string, string> data, Account account)
		{
			accept(account, int.Parse(data["id"]));
		}

		JObject cmd_accept_inbox(Dictionary<string, string> form, Account account)
		{
			var message = inbox_of(account).FirstOrDefault(m => (string)m["id"] == form["id"]);
			if (message != null && ((int)message["type"] == 6 || (int)message["type"] == 7))
			{
				message.Remove();
				return accept_clan_message((JObject)message, account);
			}
			accept(account, int.Parse(form["id"]));
			return new JObject { { "user", account.user } };
		}

		void turbo_reject_inbox(Dictionary<string, string> data, Account account)
		{
			inbox_of(account).FirstOrDefault(m => (int)m["id"] == int.Parse(data["id"]))?.Remove();
		}
		// a rating row of a player: the other players of data/players.json and the player himself
		static JObject rating_row(JObject user)
		{
			return new JObject { { "user_id", (string)user["user_id"] }, { "name", user["name"] }, { "rating", user["rating"] ?? 0 }, { "delta", 0 },
				{ "level", user["level"] ?? 1 }, { "clan_id", user["clan_id"] ?? 0 }, { "clan_icon", 0 }, { "clan_name", "" },
				{ "value", user["rating"] ?? 0 }, { "premium_active", ((long?)user["premium_time"] ?? 0) > now } };
		}

		List<JObject> rating_rows(Account account)
		{
			var rows = ((JArray)world["players"]).Select(p => rating_row((JObject)p["user"])).ToList();
			rows.Add(rating_row(account.user));
			rows = rows.OrderByDescending(r => (int)r["rating"]).ToList();
			for (var i = 0; i < rows.Count; i++) rows[i]["place"] = i + 1;
			return rows;
		}

		// the players' top (TopsManager): rows keyed by position
		JObject cmd_get_tops_data(Dictionary<string, string> form, Account account)
		{
			var users = new JObject();
			foreach (var row in rating_rows(account)) users[((int)row["place"]).ToString()] = row;
			return new JObject { { "tops_data", new JObject { { "users", users }, { "clans", new JObject() } } } };
		}

		// the running tournament's group: the same players, the player among them
		JObject cmd_get_tournament(Dictionary<string, string> form, Account account)
		{
			var rows = rating_rows(account);
			return new JObject { { "tournament_users", new JArray(rows) }, { "tournament_user", rows.First(r => (string)r["user_id"] == (string)account.user["user_id"]) } };
		}
		// settings and account: the name (computed by the client), the language, restoring another account by its key

		void turbo_set_name(Dictionary<string, string> data, Account account)
		{
			account.user["name"] = data["name"];
			string first;
			if (!data.TryGetValue("first", out first) || first != "True")
				account.user["tutorial_flag"] = (long)account.user["tutorial_flag"] | (long)shared_config["change_name_flag"];
		}

		void turbo_set_lang(Dictionary<string, string> data, Account account)
		{
			account.user["lang"] = data["lang"];
		}

		// the key of one of the other players of data/players.json ("restore_key") gives his account to this device:
		// its auth data and a new login; any other key is refused
		JObject cmd_use_restore_key(Dictionary<string, string> form, Account account)
		{
			var player = ((JArray)world["players"]).FirstOrDefault(p => (string)p["restore_key"] == form["key"]);
			if (player == null) return new JObject { { "alert", "account_restore_wrong_key" } };
			var restored = player_account((JObject)player);
			return new JObject { { "auth_data", new JObject { { "user_id", (string)player["user"]["user_id"] }, { "auth_key", restored.auth_key } } }, { "relogin", true } };
		}

		// the account of one of the other players of data/players.json, made the first time from data/start.json, his user and his base
		Account player_account(JObject player)
		{
			var user_id = (string)player["user"]["user_id"];
			Account restored;
			if (!accounts.TryGetValue(user_id, out restored))
			{
				var start = JObject.Parse(File.ReadAllText(Path.Combine(data_folder, "start.json")));
				var user = (JObject)start["user"].DeepClone();
				foreach (var p in ((JObject)player["user"]).Properties()) user[p.Name] = p.Value.DeepClone();
				user["register_time"] = now;
				restored = new Account { auth_key = System.Guid.NewGuid().ToString("N"), user = user, field = (JArray)player["field"].DeepClone() };
				foreach (var section in start.Properties().Where(p => p.Name != "user" && p.Name != "field")) restored.sections[section.Name] = section.Value.DeepClone();
				foreach (JObject obj in restored.field) obj["id"] = restored.next_object_id++;
				restored.items = (JArray)(restored.sections["items"] ?? (restored.sections["items"] = new JArray()));
				army_start(restored);
				accounts[user_id] = restored;
			}
			return restored;
		}
	}
}
