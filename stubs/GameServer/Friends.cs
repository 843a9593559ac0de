// Stand-in for the game's server, friends: the rows of the player's friends (the players of data/players.json whose
// social id, `soc_id`, the client names in load_friends), the gifts he makes them (the start's daily_gifts, make_gift)
// and the picks on a friend's extractors in a visit (bonus_extractors, the turbo friend_pick).
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		public partial class Account
		{
			// a friend's user id -> when the player last made him a gift
			public readonly Dictionary<string, long> gift_times = new Dictionary<string, long>();
			// the ids of the friends' extractors the player picked
			public readonly HashSet<string> friend_picks = new HashSet<string>();
		}

		// a row a friend (FriendsAppList.load_server_info): his rating row, his social id, his clan, the player's last gift to him
		JObject cmd_load_friends(Dictionary<string, string> form, Account account)
		{
			var ids = form["friends"].Split(',');
			var rows = new JArray();
			foreach (JObject player in world["players"].Where(p => ids.Contains((string)p["soc_id"])))
			{
				var row = rating_row((JObject)player["user"]);
				row["soc_id"] = player["soc_id"];
				var clan = clan_of((string)row["user_id"]);
				row["clan_id"] = clan;
				if (clan != 0)
				{
					row["clan_name"] = all_clans()[clan]["name"];
					row["clan_icon"] = all_clans()[clan]["icon"];
				}
				long time;
				if (account.gift_times.TryGetValue((string)row["user_id"], out time)) row["gift_time"] = time;
				rows.Add(row);
			}
			return new JObject { { "friends", rows } };
		}

		// a gift to a friend: one of the day's gifts fewer (the next login's daily_gifts), the friend's gift time now
		JObject cmd_make_gift(Dictionary<string, string> form, Account account)
		{
			var gift = account.sections["daily_gifts"].First(g => (string)g["gift_id"] == form["gift_id"]);
			gift["number"] = (int)gift["number"] - 1;
			account.gift_times[form["friend_id"]] = now;
			return new JObject();
		}

		// a friend's visit: his extractors not picked yet can be picked (bonus_extractors; the client would take 0 for all)
		void more_view_user_friends(JObject response, Dictionary<string, string> form, Account account)
		{
			string is_friend;
			if (response["field"] == null || !form.TryGetValue("is_friend", out is_friend) || is_friend != "True") return;
			var objects = objects_json();
			var count = response["field"]["content"].Count(o => (string)objects[(string)o["class"]]["_tag"] == "extractor" && !account.friend_picks.Contains((string)o["id"]));
			if (count > 0) response["bonus_extractors"] = count;
		}

		void turbo_friend_pick(Dictionary<string, string> data, Account account)
		{
			account.friend_picks.Add(data["object_id"]);
		}
	}
}
