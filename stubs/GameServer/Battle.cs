// Stand-in for the game's server: the battle commands (attack map, PvE levels, PvP search, the battle's start and
// end, loot, training attacks); each finished battle is kept, with its replay bytes, for the battle log.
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
			// each finished battle of this player, oldest first, with its replay: the battle log serves attack_list from it
			public List<Battle> battles = new List<Battle>();
		}

		// a finished battle as the server keeps it
		public class Battle
		{
			public int id;
			public string type;			// "attack" (PvP), "pve" or "training"
			public JObject opponent;	// the other side's user: user_id, name, level, rating, clan_id
			public int destroyed;		// percents
			public int stars;
			public int stolen;			// money
			public bool success;		// won: 50 % or the headquarters
			public int rating;			// the rating won or lost
			public string units;		// the units used, as the client sends them ("class_id:count,...")
			public long end_time;
			public byte[] replay;		// the client's binary replay (null for PvE)

			// the battle as an attack_list record (AttackListItemBase.from_hash reads these keys)
			public JObject record()
			{
				return new JObject {
					{ "id", id }, { "units", units ?? "" }, { "stolen_money", stolen }, { "destroyed", destroyed },
					{ "success", success ? 1 : 0 }, { "end_time", end_time }, { "flag", 0 }, { "stars", stars },
					{ "rating", rating }, { "revenged", 0 }, { "shared_replay", 0 }, { "replay", id.ToString() },
					{ "opponent", opponent },
				};
			}
		}
	}
}
