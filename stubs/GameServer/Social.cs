// Stand-in for the game's server, chat and social part: who posts in the chat (names, clans and the other players'
// lines for the chat server), reports and bans from the chat (GAME_SERVER_MODERATOR=1 makes a moderator), the social
// accounts linked to the player (try_integrate, confirm_integrate).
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
			// the social accounts linked to the player: type ("fb") -> account; null until first read
			public JObject integrations;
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

		// the player's linked accounts; a player of data/ has his social id (soc_id) linked
		JObject integrations_of(Account account)
		{
			if (account.integrations == null)
			{
				account.integrations = new JObject();
				var soc_id = (string)world_player((string)account.user["user_id"])?["soc_id"];
				if (soc_id != null) account.integrations["fb"] = soc_id;
			}
			return account.integrations;
		}

		// the linked accounts as the client reads them (IntegrationManager.load_data)
		JArray integrations_list(Account account)
		{
			return new JArray(integrations_of(account).Properties().Select(p => new JObject { { "type", p.Name }, { "account", p.Value } }));
		}

		void more_login_social(JObject response, Dictionary<string, string> form, Account account)
		{
			if (account != null && response["user"] != null && integrations_of(account).Count > 0) response["integrations"] = integrations_list(account);
		}

		// the player of data/ who holds a social account (his soc_id), if not this one
		JObject holder_of(string soc_id, Account account)
		{
			return world["players"].Cast<JObject>().FirstOrDefault(p => (string)p["soc_id"] == soc_id && (string)p["user"]["user_id"] != (string)account.user["user_id"]);
		}

		// a social account to link: a free one is linked; one another player holds offers his base instead (accept_new_base)
		JObject cmd_try_integrate(Dictionary<string, string> form, Account account)
		{
			var integration = new JObject { { "type", form["type"] } };
			var holder = holder_of(form["account"], account);
			if (holder == null)
			{
				integrations_of(account)[form["type"]] = form["account"];
				integration["event"] = "success";
				return new JObject { { "integration", integration }, { "integrations", integrations_list(account) } };
			}
			var user = player_account(holder).user;
			integration["event"] = "accept_new_base";
			integration["base2"] = new JObject { { "name", user["name"] }, { "level", user["level"] }, { "hq_level", user["hq_level"] }, { "money", user["money"] }, { "gold", user["gold"] } };
			return new JObject { { "integration", integration } };
		}

		// the other player's base accepted: this device plays his account, as a restore key gives it
		JObject cmd_confirm_integrate(Dictionary<string, string> form, Account account)
		{
			var holder = holder_of(form["account"], account);
			if (holder == null) return new JObject();
			var user_id = (string)holder["user"]["user_id"];
			return new JObject { { "auth_data", new JObject { { "user_id", user_id }, { "auth_key", player_account(holder).auth_key } } }, { "relogin", true } };
		}
	}
}
