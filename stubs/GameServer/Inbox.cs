// Stand-in for the game's server, inbox: the messages of data/players.json ("inbox", from the other players there,
// and the administration's "admin_messages"), their count, and what accepting one gives.
using System.Collections.Generic;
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
		}

		JArray inbox_of(Account account)
		{
			if (account.inbox == null)
			{
				account.inbox = new JArray();
				foreach (JObject message in (JArray)world["inbox"] ?? new JArray())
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
		void login_inbox(Account account, JObject response)
		{
			if (setting("INBOX") != "on" || account.inbox != null && account.inbox.Count == 0) return;
			var inbox = inbox_of(account);
			var user = (JObject)response["user"];
			user["last_inbox_time"] = inbox.Count == 0 ? 0 : inbox.Max(m => (long)m["time"]);
			user["msg_count"] = inbox.Count(m => (int)m["new"] == 1);
			foreach (var part in cmd_load_inbox(null, account)) response[part.Key] = part.Value;
		}

		JObject cmd_load_inbox(Dictionary<string, string> form, Account account)
		{
			if (account.inbox == null && setting("INBOX") != "on") return new JObject { { "inbox", new JArray() } };
			var admin = new JArray();
			foreach (JObject message in (JArray)world["admin_messages"] ?? new JArray())
				admin.Add(new JObject { { "id", message["id"] }, { "title", message["title"] }, { "text", message["text"] },
					{ "time_start", now - (long)message["ago"] }, { "time_end", now + (long)message["duration"] } });
			return new JObject { { "inbox", inbox_of(account) }, { "admin_messages", admin } };
		}

		JObject cmd_reset_msg_count(Dictionary<string, string> form, Account account)
		{
			foreach (var m in inbox_of(account)) m["new"] = 0;
			account.user["msg_count"] = 0;
			return new JObject();
		}

		// a message accepted: its reward (a tournament prize, a clan mate's gold bonus), and it leaves the inbox
		void accept(Account account, int id)
		{
			var message = inbox_of(account).FirstOrDefault(m => (int)m["id"] == id);
			if (message == null) return;
			message.Remove();
			var type = (int)message["type"];
			if (type == 9)
				apply_reward(account.user, shared_config["tournament_prizes"][((string)message["data"]).Split(':')[2]]["reward"], "pick");
			else if (type == 11)
			{
				int gold;
				if (int.TryParse((string)message["data"], out gold)) account.user["gold"] = (long)account.user["gold"] + gold;
			}
		}

		// the client computes the tournament prize itself; the others it sends
		void turbo_accept_inbox(Dictionary<string, string> data, Account account)
		{
			accept(account, int.Parse(data["id"]));
		}

		JObject cmd_accept_inbox(Dictionary<string, string> form, Account account)
		{
			accept(account, int.Parse(form["id"]));
			return new JObject { { "user", account.user } };
		}

		void turbo_reject_inbox(Dictionary<string, string> data, Account account)
		{
			inbox_of(account).FirstOrDefault(m => (int)m["id"] == int.Parse(data["id"]))?.Remove();
		}
	}
}
