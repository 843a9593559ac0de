// Stand-in for the game's server: a plain HTTP server on 127.0.0.1 that speaks the client's protocol
// (form POST, `sig`, `<md5><json>` framing with the placeholder salts the client holds) and keeps its state in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server : IDisposable
	{
		const string REQUEST_SALT = "REQUEST_SALT_PLACEHOLDER";
		const string RESPONSE_SALT = "RESPONSE_SALT_PLACEHOLDER";

		readonly string data_folder;
		readonly HttpListener listener = new HttpListener();
		readonly Dictionary<string, Func<Dictionary<string, string>, Account, JObject>> commands;
		readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
		byte[] package;
		int next_user = 1;

		public readonly int port;
		public readonly ChatServer chat;
		public readonly List<string> log = new List<string>();
		// the other players the stand-in knows (opponents, clan mates, chat posters, friends, rating rows), with their bases and clans
		public JObject world;
		public string url { get { return "http://127.0.0.1:" + port + "/"; } }

		public partial class Account
		{
			public string auth_key;
			public JObject user;
			public JArray field;
			public JArray items;	// the inventory: units, scrolls ({item_id, count})
			public int seed;
			public int next_object_id = 1;
			// the start's other sections (items, heroes, upgrades, items_cooldown…), sent with the login as the account keeps them
			public JObject sections = new JObject();
		}

		public Server(string data_folder, int port, int chat_port)
		{
			this.data_folder = data_folder;
			this.port = port;
			chat = new ChatServer(chat_port) { server = this };
			commands = new Dictionary<string, Func<Dictionary<string, string>, Account, JObject>> {
				{ "get_binary_data", (f, a) => new JObject { { "hash", md5_hex(package).ToUpperInvariant() }, { "url", url + "package.zip" } } },
				{ "check_user", check_user },
				{ "login", login },
			};
			// each area's file adds its commands as methods named cmd_<command>
			foreach (var m in GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Where(m => m.Name.StartsWith("cmd_")))
				commands[m.Name.Substring(4)] = (Func<Dictionary<string, string>, Account, JObject>)Delegate.CreateDelegate(typeof(Func<Dictionary<string, string>, Account, JObject>), this, m);
		}

		public void Start()
		{
			package = zip_package();
			world = JObject.Parse(File.ReadAllText(Path.Combine(data_folder, "players.json")));
			listener.Prefixes.Add(url);
			listener.Start();
			new Thread(serve) { IsBackground = true }.Start();
			chat.Start();
		}

		public void Dispose()
		{
			listener.Close();
			chat.Dispose();
		}

		// the data package: the seven json files of data/, as a plain zip
		byte[] zip_package()
		{
			var ms = new MemoryStream();
			using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
				foreach (var name in new[] { "objects", "skills", "upgrades", "quests", "langs", "shared_config", "pve" })
				{
					var path = Path.Combine(data_folder, name + ".json");
					var entry = zip.CreateEntry(name + ".json");
					// the file's own time, so the same data gives the same package and the client's cache holds
					entry.LastWriteTime = File.GetLastWriteTime(path);
					using (var s = entry.Open())
					{
						var bytes = File.ReadAllBytes(path);
						s.Write(bytes, 0, bytes.Length);
					}
				}
			return ms.ToArray();
		}

		void serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); } catch (Exception) { return; }
				ThreadPool.QueueUserWorkItem(_ => answer(ctx));
			}
		}

		void answer(HttpListenerContext ctx)
		{
			byte[] body;
			try
			{
				var path = ctx.Request.Url.AbsolutePath;
				if (path == "/package.zip")
				{
					lock (log) log.Add("package.zip");
					body = package;
				}
				else if (path.StartsWith("/replays/"))
					body = replay_file(path.Substring("/replays/".Length), ctx.Response);
				else if (ctx.Request.HttpMethod != "POST")
					body = new byte[] { 0 };	// a blank asset bundle
				else
					body = Encoding.ASCII.GetBytes(handle(Form.read(ctx.Request)));
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("server: " + e);
				ctx.Response.StatusCode = 500;
				body = new byte[0];
			}
			try
			{
				ctx.Response.ContentLength64 = body.Length;
				ctx.Response.OutputStream.Write(body, 0, body.Length);
				ctx.Response.Close();
			}
			// the program ended (the listener closed, ending the response) while the answer was made: the client's last request (exit)
			catch (ObjectDisposedException) { }
			catch (HttpListenerException) { }
			catch (InvalidOperationException) { }
		}

		public string handle(Dictionary<string, string> form)
		{
			string command;
			form.TryGetValue("command", out command);
			lock (log) log.Add(command);
			string sig;
			form.TryGetValue("sig", out sig);
			var signed = string.Concat(form.Where(p => p.Key != "sig" && p.Key != "binary").OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Key + "=" + p.Value));
			JObject response;
			if (sig != md5_hex(Encoding.UTF8.GetBytes(REQUEST_SALT + signed)))
				response = new JObject { { "error", "bad sig" } };
			else lock (accounts)
			{
				var account = find(form);
				if (account != null) run_turbo(form, account);
				// a login takes the client's purse only when it carries turbo commands (a relogin's): the first login
				// of a start has none yet
				if (account != null && (command != "login" || form.ContainsKey("turbo[0][command]"))) take_user(form, account);
				Func<Dictionary<string, string>, Account, JObject> handler;
				response = commands.TryGetValue(command ?? "", out handler) ? handler(form, account) : new JObject();
				// an area's file may add its news of the account to every answer, as a method named news_<area>
				if (account != null)
					foreach (var m in GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic).Where(m => m.Name.StartsWith("news_")))
						m.Invoke(this, new object[] { response, account });
				// an area's file may add keys to another's answer, as methods named more_<command>_<area>
				foreach (var m in GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic).Where(m => m.Name.StartsWith("more_" + command + "_")))
					m.Invoke(this, new object[] { response, form, account });
				if (account != null)
				{
					string seed;
					if (form.TryGetValue("seed", out seed)) account.seed = Math.Max(account.seed, int.Parse(seed));
					response["seed"] = account.seed;
				}
			}
			response["version"] = 84;
			response["server_time"] = now;
			decide(command, response);
			var json = JsonConvert.SerializeObject(response, new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeNonAscii });
			return md5_hex(Encoding.UTF8.GetBytes(json + RESPONSE_SALT)) + json;
		}

		// the commands the client computed itself come along as turbo[i][command], turbo[i][key]: an area's file
		// mirrors one in the account's state with a method turbo_<command>(Dictionary<string, string> data, Account account)
		void run_turbo(Dictionary<string, string> form, Account account)
		{
			for (var i = 0; form.ContainsKey("turbo[" + i + "][command]"); i++)
			{
				var prefix = "turbo[" + i + "][";
				var data = form.Where(p => p.Key.StartsWith(prefix)).ToDictionary(p => p.Key.Substring(prefix.Length, p.Key.Length - prefix.Length - 1), p => p.Value);
				var m = GetType().GetMethod("turbo_" + data["command"], BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
				// money bought with gold on the way (NoMoneyDialog's force_buy_money: TurboProcessor.prepare_turbo_cmd)
				if (data.ContainsKey("force_buy_money")) turbo_buy_money(new Dictionary<string, string> { { "money", data["force_buy_money"] } }, account);
				try { if (m != null) m.Invoke(this, new object[] { data, account }); }
				catch (TargetInvocationException e) { Console.Error.WriteLine("server: turbo " + data["command"] + ": " + e.InnerException); }
			}
		}

		// each request after the login carries the client's money and experience, the turbo commands' outcome with
		// them; the account takes them (the levels they reach with their rewards, then the money as the client has it),
		// except between the dev's reset and the next login (Dev.cs)
		void take_user(Dictionary<string, string> form, Account account)
		{
			string value;
			if (account.reset) return;
			if (form.TryGetValue("user_exp", out value)) account.user["exp"] = long.Parse(value);
			level_up(account);
			if (form.TryGetValue("user_money", out value)) account.user["money"] = long.Parse(value);
		}

		// what only the server decides (maintenance, ban, update required…), put in an answer by a setting (Session.cs)
		partial void decide(string command, JObject response);

		Account find(Dictionary<string, string> form)
		{
			string user_id, auth_key;
			Account account;
			if (form.TryGetValue("user_id", out user_id) && form.TryGetValue("auth_key", out auth_key)
				&& accounts.TryGetValue(user_id, out account) && account.auth_key == auth_key)
				return account;
			return null;
		}

		// a known device keeps its user; anybody else gets a new player from data/start.json
		JObject check_user(Dictionary<string, string> form, Account account)
		{
			var response = new JObject { { "user_exists", account != null } };
			if (account == null)
			{
				var start = JObject.Parse(File.ReadAllText(Path.Combine(data_folder, "start.json")));
				var user_id = (next_user++).ToString();
				account = new Account { auth_key = Guid.NewGuid().ToString("N"), user = (JObject)start["user"], field = (JArray)start["field"] };
				account.user["id"] = int.Parse(user_id);
				account.user["user_id"] = user_id;
				account.user["register_time"] = now;
				foreach (JObject obj in account.field) obj["id"] = account.next_object_id++;
				foreach (var section in start.Properties().Where(p => p.Name != "user" && p.Name != "field")) account.sections[section.Name] = section.Value;
				account.items = (JArray)(account.sections["items"] ?? (account.sections["items"] = new JArray()));
				army_start(account);
				accounts[user_id] = account;
				response["auth_data"] = new JObject { { "user_id", user_id }, { "auth_key", account.auth_key } };
				response["first_run"] = true;
			}
			return response;
		}

		JObject login(Dictionary<string, string> form, Account account)
		{
			if (account == null) return new JObject { { "relogin", true } };
			var response = new JObject {
				{ "user", account.user },
				{ "field", new JObject { { "width", 52 }, { "height", 52 }, { "content", account.field }, { "all", true } } },
			};
			foreach (var section in account.sections) response[section.Key] = section.Value;
			return response;
		}

		// a setting of the stand-in: the environment variable GAME_SERVER_<NAME>, read when it is used
		public static string setting(string name)
		{
			return Environment.GetEnvironmentVariable("GAME_SERVER_" + name.ToUpperInvariant());
		}

		public static string md5_hex(byte[] data)
		{
			return BitConverter.ToString(MD5.HashData(data)).Replace("-", "").ToLowerInvariant();
		}
	}
}
