// Stand-in for the game's server: the session's commands and what only the server decides (maintenance, relogin,
// a seed error, an alert, an update required, a ban, the base under attack), each put in an answer by a setting.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		// the value of GAME_SERVER_STATE last put in an answer: each value is given once, to the next login
		string state_given;
		bool logged_in;

		// GAME_SERVER_STATE=technical_works|relogin|seed_error|alert|version|ban|under_attack
		partial void decide(string command, JObject response)
		{
			var state = setting("state");
			var login = command == "login" && response["user"] != null;
			// an alert comes in an answer after the login (the login's full field closes the dialogs)
			var answer = state == "alert" ? !login && logged_in : login;
			logged_in |= login;
			if (string.IsNullOrEmpty(state) || state == state_given || !answer) return;
			state_given = state;
			var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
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
				default: response[state] = true; break;	// technical_works, relogin, seed_error
			}
		}
	}
}
