// Stand-in for the game's server, clan part: the clans in memory (those of data/players.json and those the
// player makes), their members, posts, join requests and invites (inbox types 6, 7, 12), donated units, the clan
// tournament and the clan rating. What changes the player's clan comes back in the next answer (news_clans).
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
			// keys for the next answer: the user (clan id, inbox count), clan_user, clan_created, clan_event...
			public JObject clan_news;
		}

		// clan id -> the clan as the client reads it, with "members": [{user_id, post, troops_send, troops_recieved, donate_data}]
		Dictionary<int, JObject> clans;
		int next_clan_id = 100;
		int next_inbox_id = 1000;	// after the ids of the messages in data/

		Dictionary<int, JObject> all_clans()
		{
			if (clans != null) return clans;
			clans = new Dictionary<int, JObject>();
			foreach (JObject c in world["clans"])
			{
				var clan = (JObject)c.DeepClone();
				foreach (JObject m in clan["members"])
				{
					m["troops_send"] = m["troops_send"] ?? 0;
					m["troops_recieved"] = m["troops_recieved"] ?? 0;
					m["donate_data"] = m["donate_data"] ?? "";
				}
				clan["update_time"] = now;
				clans[(int)clan["id"]] = clan;
			}
			return clans;
		}

		public int clan_of(string user_id)
		{
			lock (accounts)
			{
				var clan = all_clans().Values.FirstOrDefault(c => (bool?)c["is_deleted"] != true && c["members"].Any(m => (string)m["user_id"] == user_id));
				return clan == null ? 0 : (int)clan["id"];
			}
		}

		JObject member(JObject clan, string user_id)
		{
			return (JObject)clan["members"].FirstOrDefault(m => (string)m["user_id"] == user_id);
		}

		// the clan as the client reads it (ClanItemBase)
		JObject clan_item(JObject clan)
		{
			if ((bool?)clan["is_deleted"] == true) return new JObject { { "id", clan["id"] }, { "is_deleted", true } };
			var members = clan["members"].Select(m => chat_user((string)m["user_id"])).ToList();
			return new JObject { { "id", clan["id"] }, { "name", clan["name"] }, { "description", clan["description"] }, { "icon", clan["icon"] },
				{ "type", clan["type"] }, { "min_rank", clan["min_rank"] }, { "max_members", clan["max_members"] }, { "users_cnt", members.Count },
				{ "score_sum", members.Sum(u => (int?)u["rating"] ?? 0) }, { "medals", clan["medals"] ?? "" }, { "update_time", clan["update_time"] } };
		}

		// a member as the client reads it (ClanUserBase)
		JObject clan_member(JObject clan, JObject m)
		{
			var user = chat_user((string)m["user_id"]);
			var record = new JObject { { "user_id", m["user_id"] }, { "clan_id", clan["id"] }, { "user_rank", user["rating"] ?? 0 }, { "request", 0 },
				{ "troops_send", m["troops_send"] }, { "troops_recieved", m["troops_recieved"] }, { "level", user["level"] ?? 1 }, { "defeat_time", 0 },
				{ "icon", clan["icon"] }, { "clan_name", clan["name"] }, { "premium_time", 0 }, { "donate_data", m["donate_data"] },
				{ "user_name", user["name"] }, { "post", m["post"] }, { "online_time", account_of((string)m["user_id"]) != null || world_player((string)m["user_id"]) != null ? now : 0 } };
			if (m["donate_data_sent"] != null) record["donate_data_sent"] = m["donate_data_sent"];
			return record;
		}

		JObject clan_info(JObject clan)
		{
			var members = (bool?)clan["is_deleted"] == true ? new JArray() : new JArray(clan["members"].Select(m => clan_member(clan, (JObject)m)));
			return new JObject { { "clan", clan_item(clan) }, { "clan_members", members } };
		}

		// the player's member record at login (Scene.before_load_field reads clan_user with the user's clan_id)
		void more_login_clans(JObject response, Dictionary<string, string> form, Account account)
		{
			JObject clan;
			if (account != null && response["user"] != null && all_clans().TryGetValue(clan_of((string)account.user["user_id"]), out clan))
				response["clan_user"] = clan_member(clan, member(clan, (string)account.user["user_id"]));
		}

		// keys for the next answer to the account
		void clan_news(Account account, JObject keys)
		{
			if (account == null) return;
			account.clan_news = account.clan_news ?? new JObject();
			account.clan_news.Merge(keys);
		}

		// the player's clan changed: its user, its member record and a word to the chat
		void clan_changed(Account account, JObject clan, JObject more = null)
		{
			if (account == null) return;
			account.user["clan_id"] = clan == null || (bool?)clan["is_deleted"] == true ? 0 : (int)clan["id"];
			var keys = new JObject { { "user", account.user }, { "clan_udated", true } };
			if (clan != null && (int)account.user["clan_id"] != 0) keys["clan_user"] = clan_member(clan, member(clan, (string)account.user["user_id"]));
			if (more != null) keys.Merge(more);
			clan_news(account, keys);
		}

		void news_clans(JObject response, Account account)
		{
			if (account.clan_news == null) return;
			foreach (var p in account.clan_news.Properties())
				if (response[p.Name] == null) response[p.Name] = p.Value;
			account.clan_news = null;
		}

		// a newer update time than the client holds, even within the same second
		void touch(JObject clan)
		{
			clan["update_time"] = Math.Max(now, ((long?)clan["update_time"] ?? 0) + 1);
		}

		void inbox_message(Account to, int type, string sender_id, string data, string text)
		{
			if (to == null) return;
			var sender = chat_user(sender_id);
			var sender_clan = clan_of(sender_id);
			inbox_of(to).Add(new JObject { { "id", next_inbox_id++ }, { "sender_id", sender_id }, { "type", type }, { "time", now }, { "new", 1 },
				{ "data", data }, { "text", text }, { "name", sender["name"] }, { "level", sender["level"] ?? 1 }, { "clan_id", sender_clan },
				{ "clan_name", sender_clan == 0 ? null : all_clans()[sender_clan]["name"] } });
			to.user["msg_count"] = ((int?)to.user["msg_count"] ?? 0) + 1;
			to.user["last_inbox_time"] = now;
			clan_news(to, new JObject { { "user", to.user }, { "inbox", inbox_of(to) } });
		}

		// ---- the clan window, the list and the search ----

		JObject cmd_get_clan_info(Dictionary<string, string> form, Account account)
		{
			JObject clan;
			if (!all_clans().TryGetValue(int.Parse(form["clan_id"]), out clan))
				return new JObject { { "clan", new JObject { { "id", int.Parse(form["clan_id"]) }, { "is_deleted", true } } }, { "clan_members", new JArray() } };
			return clan_info(clan);
		}

		// the clans, or those whose name holds the name typed into the search
		JObject cmd_clan_list(Dictionary<string, string> form, Account account)
		{
			string name;
			form.TryGetValue("name", out name);
			var list = new JObject();
			foreach (var clan in all_clans().Values.Where(c => (bool?)c["is_deleted"] != true))
				if (string.IsNullOrEmpty(name) || ((string)clan["name"]).IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0)
					list[(string)clan["id"]] = clan_item(clan);
			return new JObject { { "clan_list", list } };
		}

		// ---- create, edit, join, leave, dissolve ----

		// a new clan with the player as its leader, for create_clan_price of shared_config (the client has checked the money)
		JObject cmd_create_clan(Dictionary<string, string> form, Account account)
		{
			if (clan_of((string)account.user["user_id"]) != 0) return new JObject { { "error", "already in a clan" } };
			var price = data_file("shared_config")["create_clan_price"]["reward"]["create"][0]["items"];
			foreach (var item in price)
				account.user[(string)item["item"]] = (long)account.user[(string)item["item"]] + (long)item["q"];
			var clan = new JObject { { "id", next_clan_id++ }, { "name", form["name"] }, { "description", form["description"] }, { "icon", int.Parse(form["icon"]) },
				{ "type", form["type"] }, { "min_rank", int.Parse(form["min_rank"]) }, { "max_members", 20 }, { "medals", "" }, { "update_time", now },
				{ "members", new JArray(new JObject { { "user_id", account.user["user_id"] }, { "post", "master" }, { "troops_send", 0 }, { "troops_recieved", 0 }, { "donate_data", "" } }) } };
			all_clans()[(int)clan["id"]] = clan;
			clan_changed(account, clan, new JObject { { "clan_created", clan["name"] } });
			// the clanless players of data/ who look for a clan ask to join it
			foreach (JObject player in world["players"].Where(p => (bool?)p["asks_to_join"] == true && clan_of((string)p["user"]["user_id"]) == 0))
				inbox_message(account, 6, (string)player["user"]["user_id"], (string)clan["id"], "");
			return clan_info(clan);
		}

		JObject cmd_update_clan_info(Dictionary<string, string> form, Account account)
		{
			JObject clan;
			if (!all_clans().TryGetValue(clan_of((string)account.user["user_id"]), out clan) || (string)member(clan, (string)account.user["user_id"])["post"] != "master")
				return new JObject { { "error", "not the clan's leader" } };
			clan["description"] = form["description"];
			clan["type"] = form["type"];
			clan["min_rank"] = int.Parse(form["min_rank"]);
			clan["icon"] = int.Parse(form["icon"]);
			touch(clan);
			return clan_info(clan);
		}

		void join(Account account, JObject clan)
		{
			((JArray)clan["members"]).Add(new JObject { { "user_id", account.user["user_id"] }, { "post", "member" }, { "troops_send", 0 }, { "troops_recieved", 0 }, { "donate_data", "" } });
			touch(clan);
			clan_changed(account, clan, new JObject { { "clan_joined", clan["name"] }, { "clan_event", new JObject { { "type", "join_clan" }, { "clan_id", clan["id"] } } } });
		}

		// an open clan takes the player; a clan of requests gets a request in its leader's inbox
		JObject cmd_join_clan(Dictionary<string, string> form, Account account)
		{
			JObject clan;
			if (clan_of((string)account.user["user_id"]) != 0 || !all_clans().TryGetValue(int.Parse(form["clan_id"]), out clan) || (bool?)clan["is_deleted"] == true)
				return new JObject { { "error", "can't join" } };
			if ((string)clan["type"] == "request")
			{
				var leader = (string)clan["members"].First(m => (string)m["post"] == "master")["user_id"];
				inbox_message(account_of(leader), 6, (string)account.user["user_id"], (string)clan["id"], "");
				return new JObject();
			}
			join(account, clan);
			var response = clan_info(clan);
			news_clans(response, account);
			return response;
		}

		// the player leaves (deleted_user_id is the player), or the leader or an officer removes a member
		JObject cmd_leave_clan(Dictionary<string, string> form, Account account)
		{
			var self = (string)account.user["user_id"];
			JObject clan;
			if (!all_clans().TryGetValue(clan_of(self), out clan)) return new JObject { { "error", "no clan" } };
			var leaver = form["deleted_user_id"];
			var m = member(clan, leaver);
			if (m == null) return new JObject { { "error", "no such member" } };
			((JArray)clan["members"]).Remove(m);
			touch(clan);
			if (leaver == self)
			{
				// the last one out closes the clan
				if (!clan["members"].Any()) clan["is_deleted"] = true;
				else if ((string)m["post"] == "master") clan["members"][0]["post"] = "master";
				clan_changed(account, null, new JObject { { "clan_event", new JObject { { "type", "leave_clan" }, { "clan_id", clan["id"] } } } });
				return new JObject();
			}
			var kicked = account_of(leaver);
			if (kicked != null) clan_changed(kicked, null);
			var response = clan_info(clan);
			response["clan_event"] = new JObject { { "type", "kick" }, { "kicked_user_id", leaver }, { "clan_id", clan["id"] } };
			return response;
		}

		JObject cmd_clan_dissolution(Dictionary<string, string> form, Account account)
		{
			var self = (string)account.user["user_id"];
			JObject clan;
			if (!all_clans().TryGetValue(clan_of(self), out clan) || (string)member(clan, self)["post"] != "master" || clan["members"].Count() != 1)
				return new JObject { { "error", "can't dissolve" } };
			clan["is_deleted"] = true;
			account.user["clan_id"] = 0;
			return new JObject { { "user", account.user }, { "clan_dissolution", true }, { "clan_udated", true } };
		}

		// ---- members ----

		JObject set_post(Account account, string user_id, string post)
		{
			JObject clan;
			var self = (string)account.user["user_id"];
			if (!all_clans().TryGetValue(clan_of(self), out clan) || member(clan, user_id) == null || (string)member(clan, self)["post"] == "member")
				return new JObject { { "error", "can't" } };
			if (post == "master") member(clan, self)["post"] = "officer";
			member(clan, user_id)["post"] = post;
			touch(clan);
			var response = clan_info(clan);
			response["clan_user"] = clan_member(clan, member(clan, self));
			response["clan_event"] = new JObject { { "type", post == "member" ? "reset_officer" : post == "master" ? "set_clan_leader" : "set_officer" }, { "processed_user_id", user_id }, { "clan_id", clan["id"] } };
			return response;
		}

		JObject cmd_set_officer(Dictionary<string, string> form, Account account)
		{
			return set_post(account, form["processed_user_id"], "officer");
		}

		JObject cmd_reset_officer(Dictionary<string, string> form, Account account)
		{
			return set_post(account, form["processed_user_id"], "member");
		}

		JObject cmd_set_clan_leader(Dictionary<string, string> form, Account account)
		{
			return set_post(account, form["processed_user_id"], "master");
		}

		// an invite in the other player's inbox (the players of data/ have none)
		JObject cmd_invite_to_clan(Dictionary<string, string> form, Account account)
		{
			var clan_id = clan_of((string)account.user["user_id"]);
			if (clan_id != 0) inbox_message(account_of(form["second_user_id"]), 7, (string)account.user["user_id"], clan_id.ToString(), "");
			return new JObject();
		}

		// ---- the inbox: requests (6), invites (7), accepted requests (12) ----

		// a request or an invite accepted (Inbox.cs's accept_inbox hands them on); a request is to the accepting
		// leader's clan (the client sends only the message's id), an invite to the clan of its data
		JObject accept_clan_message(JObject message, Account account)
		{
			JObject clan;
			var type = (int)message["type"];
			var clan_id = type == 6 ? clan_of((string)account.user["user_id"]) : int.Parse((string)message["data"] ?? "0");
			if (!all_clans().TryGetValue(clan_id, out clan) || (bool?)clan["is_deleted"] == true) return new JObject();
			var sender = (string)message["sender_id"];
			if (type == 6 && clan_of(sender) != 0) return new JObject { { "error", "already in a clan" } };
			if (type == 6)
			{
				((JArray)clan["members"]).Add(new JObject { { "user_id", sender }, { "post", "member" }, { "troops_send", 0 }, { "troops_recieved", 0 }, { "donate_data", "" } });
				touch(clan);
				var joined = account_of(sender);
				if (joined != null)
				{
					clan_changed(joined, clan);
					inbox_message(joined, 12, (string)account.user["user_id"], (string)clan["id"], "");
				}
				var response = clan_info(clan);
				response["clan_event"] = new JObject { { "type", "join_clan" }, { "clan_id", clan["id"] }, { "user_id", sender } };
				return response;
			}
			if (type == 7 && clan_of((string)account.user["user_id"]) == 0)
			{
				join(account, clan);
				var response = clan_info(clan);
				news_clans(response, account);
				return response;
			}
			return new JObject();
		}

		JObject cmd_reject_inbox(Dictionary<string, string> form, Account account)
		{
			var message = inbox_of(account).FirstOrDefault(m => (string)m["id"] == form["id"]);
			if (message != null) message.Remove();
			return new JObject();
		}

		// ---- reinforcements and donations ----

		// the clan mates of data/ with a "donate" unit answer a call for help: each gives one; the chat shows the
		// events, the unit goes to the caller's clan hall (clan_user in the next answer)
		public List<JObject> mates_donate(string user_id, int post_id)
		{
			var events = new List<JObject>();
			lock (accounts)
			{
				JObject clan;
				var account = account_of(user_id);
				if (account == null || !all_clans().TryGetValue(clan_of(user_id), out clan)) return events;
				var caller = member(clan, user_id);
				foreach (JObject player in world["players"].Where(p => p["donate"] != null && member(clan, (string)p["user"]["user_id"]) != null))
				{
					var unit = player["donate"];
					var donor = (string)player["user"]["user_id"];
					var data = (string)caller["donate_data"];
					caller["donate_data"] = (data == "" ? "" : data + ",") + unit["item_id"] + ":" + unit["level"] + ":" + player["user"]["name"];
					caller["troops_recieved"] = (int)caller["troops_recieved"] + 1;
					member(clan, donor)["troops_send"] = (int)member(clan, donor)["troops_send"] + 1;
					events.Add(new JObject { { "post_id", post_id }, { "user_id", donor }, { "item_id", unit["item_id"] }, { "level", unit["level"] }, { "size", unit["size"] } });
				}
				if (events.Count > 0) clan_news(account, new JObject { { "clan_user", clan_member(clan, caller) } });
			}
			return events;
		}

		// the player has given a unit to a clan mate's call: it leaves his army, as the client takes it out
		void turbo_donate_unit(Dictionary<string, string> data, Account account)
		{
			add_count(account, int.Parse(data["item_id"]), -1);
			JObject clan;
			if (!all_clans().TryGetValue(clan_of((string)account.user["user_id"]), out clan)) return;
			var donor = member(clan, (string)account.user["user_id"]);
			var receiver = member(clan, data["second_user_id"]);
			if (receiver == null) return;
			donor["troops_send"] = (int)donor["troops_send"] + 1;
			receiver["troops_recieved"] = (int)receiver["troops_recieved"] + 1;
			var units = (string)receiver["donate_data"];
			receiver["donate_data"] = (units == "" ? "" : units + ",") + data["item_id"] + ":" + data["level"] + ":" + account.user["name"];
			var to = account_of(data["second_user_id"]);
			if (to != null) clan_news(to, new JObject { { "clan_user", clan_member(clan, receiver) } });
		}

		// the donated units went into a battle
		void turbo_use_clan_attack(Dictionary<string, string> data, Account account)
		{
			JObject clan;
			if (all_clans().TryGetValue(clan_of((string)account.user["user_id"]), out clan))
				member(clan, (string)account.user["user_id"])["donate_data"] = "";
		}

		// ---- the clan tournament and the clan rating ----

		JObject cmd_get_clan_tournament(Dictionary<string, string> form, Account account)
		{
			var rows = all_clans().Values.Where(c => (bool?)c["is_deleted"] != true).OrderByDescending(c => (int?)c["tournament_score"] ?? 0).ToList();
			var winners = new JObject();
			for (var i = 0; i < rows.Count; i++)
				winners[(i + 1).ToString()] = tournament_clan(rows[i], i + 1);
			var response = new JObject { { "clan_tournament_winners", winners } };
			var own = clan_of((string)account.user["user_id"]);
			if (own != 0) response["clan_tournament_players_clan"] = tournament_clan(all_clans()[own], rows.FindIndex(c => (int)c["id"] == own) + 1);
			return response;
		}

		JObject tournament_clan(JObject clan, int place)
		{
			return new JObject { { "clan_id", clan["id"] }, { "name", clan["name"] }, { "icon", clan["icon"] }, { "max_members", clan["max_members"] },
				{ "users_count", clan["members"].Count() }, { "position", place }, { "rating", (int?)clan["tournament_score"] ?? 0 } };
		}
	}
}
