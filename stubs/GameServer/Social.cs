// Stand-in for the game's server, chat and social part: who posts in the chat (names, clans and the other players'
// lines for the chat server), reports and bans from the chat (GAME_SERVER_MODERATOR=1 makes a moderator).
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
			// the reports (chat_claim) and bans (chat_ban) the player made: the poster and the line
			public readonly List<JObject> chat_reports = new List<JObject>();
		}

		// a player of data/players.json by id
		JObject world_player(string user_id)
		{
			return world["players"].Cast<JObject>().FirstOrDefault(p => (string)p["user"]["user_id"] == user_id);
		}

		// the user as the chat shows it: an account's user or a player of data/
		public JObject chat_user(string user_id)
		{
			lock (accounts)
			{
				Account account;
				if (user_id != null && accounts.TryGetValue(user_id, out account)) return account.user;
				var player = world_player(user_id);
				return player != null ? (JObject)player["user"] : new JObject { { "user_id", user_id }, { "name", "noname" }, { "level", 1 }, { "clan_id", 0 } };
			}
		}

		// the lines of the other players for a chat channel: "common_en" (the line's language, else the poster's) or "clan7"
		public List<JObject> chat_lines(string channel)
		{
			var lines = new List<JObject>();
			lock (accounts)
				foreach (JObject player in world["players"])
				{
					var user = (JObject)player["user"];
					if (player["chat"] == null) continue;
					foreach (JObject line in player["chat"])
						if ((string)line["chanel"] == "common" ? channel == "common_" + ((string)line["lang"] ?? (string)user["lang"] ?? "en")
							: channel == "clan" + clan_of((string)user["user_id"]))
						{
							var l = (JObject)line.DeepClone();
							l["user"] = user;
							lines.Add(l);
						}
				}
			return lines;
		}

		// a report of a chat line: kept for the moderators
		JObject cmd_chat_claim(Dictionary<string, string> form, Account account)
		{
			account.chat_reports.Add(new JObject { { "kind", "claim" }, { "user_id", form["second_user_id"] }, { "message", form["message"] } });
			return new JObject();
		}

		// the setting MODERATOR=1 makes each new player a chat moderator: the role bit 2, which the chat pop-up's ban needs
		void more_check_user_social(JObject response, Dictionary<string, string> form, Account account)
		{
			if (setting("MODERATOR") != "1" || response["auth_data"] == null) return;
			var user = accounts[(string)response["auth_data"]["user_id"]].user;
			user["role"] = ((int?)user["role"] ?? 0) | 2;
		}

		// a moderator's ban (the client offers it only to the role bit 2)
		JObject cmd_chat_ban(Dictionary<string, string> form, Account account)
		{
			account.chat_reports.Add(new JObject { { "kind", "ban" }, { "user_id", form["second_user_id"] }, { "message", form["message"] } });
			return new JObject();
		}
	}
}
