// Stand-in for the game's server, base building: the commands the client does not compute itself.
// (create, move, upgrade, pick, boost, remove, charge... are computed by the client, TurboProcessor.process_local_*,
// and need only the plain answer.)
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		// a random prop (PropsManager.check_props): the server places it on the player's field and answers the field's change
		JObject cmd_create_prop(Dictionary<string, string> form, Account account)
		{
			var prop = new JObject {
				{ "class", form["class"] }, { "x", int.Parse(form["x"]) }, { "y", int.Parse(form["y"]) },
				{ "player", 1 }, { "id", account.next_object_id++ },
			};
			account.field.Add(prop);
			account.user["props_time"] = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3600;
			return new JObject {
				{ "user", account.user },
				{ "field", new JObject { { "content", new JArray(prop) } } },
			};
		}
	}
}
