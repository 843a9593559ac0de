// Stand-in for the game's server: the session's commands and what only the server decides (maintenance, relogin,
// a seed error, an alert, an update required, a ban, the base under attack), each put in an answer by a setting.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		// the value of GAME_SERVER_STATE last put in an answer: each value is given once, to the next login
		string state_given;
		bool logged_in;

		// GAME_SERVER_STATE=technical_works|relogin|seed_error|alert|version|ban|under_attack|fix_field_objects|fix_capacity
		partial void decide(string command, JObject response)
		{
			make_tester(command, response);
			var state = setting("state");
			var login = command == "login" && response["user"] != null;
			// an alert comes in an answer after the login (the login's full field closes the dialogs)
			var answer = state == "alert" ? !login && logged_in : login;
			logged_in |= login;
			if (string.IsNullOrEmpty(state) || state == state_given || !answer) return;
			state_given = state;
			switch (state)
			{
				case "alert": response["alert"] = "server_alert_text"; break;	// a language key
				case "version": response["version"] = (int)response["version"] + 1; break;
				case "ban": response["ban"] = now + 3600; break;	// when the ban ends (server time): in an hour
				case "under_attack":
					// the attack on the base ends in a second; the dialog counts it down (plus its 10 s)
					response["user"]["attack_time"] = now + 1;
					response["under_attack"] = true;
					break;
				case "fix_field_objects":
				case "fix_capacity":
					// the base as loaded has what the client's checks (Field.analize_blds_count) look for
					lock (accounts)
					{
						var account = accounts[(string)response["user"]["user_id"]];
						if (state == "fix_capacity") account.user["max_money"] = (long)account.user["max_money"] + 1000;
						else
							// two extractors more than the headquarters' limit of two allows
							foreach (var y in new[] { 40, 44 })
								account.field.Add(new JObject { { "class", "HumanExtractor" }, { "x", 44 }, { "y", y }, { "player", 1 }, { "end_time", 0 }, { "id", account.next_object_id++ } });
						response["user"] = account.user.DeepClone();
						response["field"]["content"] = account.field.DeepClone();
					}
					break;
				default: response[state] = true; break;	// technical_works, relogin, seed_error
			}
		}

		// the push token (user_mob_token, computed by the client): the account keeps it, the next login gives it back
		void turbo_user_mob_token(Dictionary<string, string> data, Account account)
		{
			account.user["token"] = data["token"];
		}

		JObject objects_json()
		{
			return JObject.Parse(File.ReadAllText(Path.Combine(data_folder, "objects.json")));
		}

		// the objects over the headquarters' limits (by tag) go; the whole base comes back
		JObject cmd_fix_field_objects(Dictionary<string, string> form, Account account)
		{
			if (account == null) return new JObject { { "relogin", true } };
			var objects = objects_json();
			var hq = account.field.FirstOrDefault(o => (string)objects[(string)o["class"]]?["_tag"] == "hg");
			var limits = hq == null ? null : objects[(string)hq["class"]]["_limitations"] as JObject;
			if (limits == null) return new JObject();
			var counts = new Dictionary<string, int>();
			foreach (var obj in account.field.ToList())
			{
				var tag = (string)objects[(string)obj["class"]]?["_tag"] ?? "";
				int count;
				counts[tag] = counts.TryGetValue(tag, out count) ? count + 1 : 1;
				if (limits[tag] != null && counts[tag] > (int)limits[tag]) obj.Remove();
			}
			return new JObject {
				{ "user", account.user.DeepClone() },
				{ "field", new JObject { { "width", 52 }, { "height", 52 }, { "content", account.field.DeepClone() }, { "all", true } } },
			};
		}

		// the player's capacity is the headquarters' and the storages' together
		JObject cmd_fix_capacity(Dictionary<string, string> form, Account account)
		{
			if (account == null) return new JObject { { "relogin", true } };
			var objects = objects_json();
			long total = 0;
			foreach (var obj in account.field)
			{
				var bc = objects[(string)obj["class"]];
				var tag = (string)bc?["_tag"];
				if ((tag == "hg" || tag == "storage") && bc["_capacity"] != null) total += (long)bc["_capacity"];
			}
			account.user["max_money"] = total;
			return new JObject { { "user", account.user.DeepClone() } };
		}
	}
}
