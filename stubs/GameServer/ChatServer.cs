// Stand-in for the game's chat server: a TCP line server on 127.0.0.1; each line is a JSON command.
// It keeps the common channel per language and a channel per clan: `login` names the user (the history of
// its channels comes back, marked old), `post`, `call_clan_help`, `clan_action` and `share_replay` go to the
// channel's members, the poster too, `donate_item` goes back as an event of the help post, `change_lang`,
// `update_clan` and `update_user` move the user between channels. The history starts with the lines of the
// other players of data/players.json (`chat` of each player).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public class ChatServer : IDisposable
	{
		const int HISTORY = 50;
		readonly TcpListener listener;
		readonly List<Client> clients = new List<Client>();
		// the posts of each channel ("common_en", "clan7"), the oldest first
		readonly Dictionary<string, List<JObject>> history = new Dictionary<string, List<JObject>>();
		int next_post_id = 1;
		// the game server: the users' names, clans and the other players' lines
		public Server server;

		class Client
		{
			public Stream stream;
			public string user_id;
			public string lang = "en";
			public int clan_id;
		}

		public ChatServer(int port)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
		}

		public void Start()
		{
			listener.Start();
			new Thread(accept) { IsBackground = true }.Start();
		}

		public void Dispose()
		{
			listener.Stop();
			lock (clients) foreach (var c in clients) c.stream.Dispose();
		}

		void accept()
		{
			while (true)
			{
				TcpClient tcp;
				try { tcp = listener.AcceptTcpClient(); } catch (Exception) { return; }
				var client = new Client { stream = tcp.GetStream() };
				lock (clients) clients.Add(client);
				new Thread(() => read(client)) { IsBackground = true }.Start();
			}
		}

		void read(Client client)
		{
			try
			{
				var reader = new StreamReader(client.stream, Encoding.UTF8);
				string line;
				while ((line = reader.ReadLine()) != null)
					lock (history) handle(client, JObject.Parse(line));
			}
			catch (Exception) { }
			lock (clients) clients.Remove(client);
		}

		void handle(Client client, JObject cmd)
		{
			switch ((string)cmd["cmd"])
			{
				case "login":
					client.user_id = (string)cmd["user_id"];
					client.lang = (string)cmd["lang"] ?? "en";
					client.clan_id = server.clan_of(client.user_id);
					send_history(client, "common");
					if (client.clan_id != 0) send_history(client, "clan" + client.clan_id);
					break;
				case "change_lang":
					client.lang = (string)cmd["lang"] ?? client.lang;
					send_history(client, "common");
					break;
				case "update_user":
				case "update_clan":
					var clan_id = server.clan_of(client.user_id);
					if (clan_id != client.clan_id)
					{
						client.clan_id = clan_id;
						if (clan_id != 0) send_history(client, "clan" + clan_id);
					}
					break;
				case "post":
					var chanel = (string)cmd["chanel"];
					if (chanel == "common" || chanel == "clan" + client.clan_id && client.clan_id != 0)
						post(client, chanel, new JObject { { "text", cmd["text"] }, { "premium", cmd["premium"] } });
					break;
				case "call_clan_help":
					if (client.clan_id == 0) break;
					var help = post(client, "clan" + client.clan_id, new JObject { { "type", "call_clan_help" }, { "text", cmd["text"] },
						{ "capacity", cmd["capacity"] }, { "current_capacity", cmd["current_capacity"] }, { "premium", cmd["premium"] } });
					// the clan mates of data/ who are online answer the call
					foreach (var donation in server.mates_donate(client.user_id, (int)help["post_id"]))
					{
						((JArray)(help["events"] ?? (help["events"] = new JArray()))).Add(donation);
						send("clan" + client.clan_id, "clan" + client.clan_id, "events", donation);
					}
					break;
				case "clan_action":
					// the clan the action was made in (a leaver is no longer in it)
					var action = JObject.Parse((string)cmd["data"]);
					var action_clan = (int?)action["clan_id"] ?? client.clan_id;
					if (action_clan != 0)
						post(client, "clan" + action_clan, new JObject { { "type", "clan_action" }, { "text", cmd["data"] } });
					break;
				case "share_replay":
					post(client, client.clan_id != 0 ? "clan" + client.clan_id : "common",
						new JObject { { "type", "share_replay" }, { "text", cmd["data"] }, { "premium", cmd["premium"] } });
					break;
				case "donate_item":
					var help_post = history.SelectMany(h => h.Value.Select(p => new { key = h.Key, p })).FirstOrDefault(x => (int)x.p["post_id"] == (int)cmd["post_id"]);
					if (help_post == null) break;
					var ev = new JObject { { "post_id", cmd["post_id"] }, { "user_id", client.user_id }, { "item_id", cmd["item_id"] },
						{ "level", cmd["level"] }, { "size", cmd["size"] } };
					((JArray)(help_post.p["events"] ?? (help_post.p["events"] = new JArray()))).Add(ev);
					send(help_post.key, help_post.key.StartsWith("clan") ? help_post.key : "common", "events", ev);
					break;
			}
		}

		// "common" is the common channel of the client's language
		string channel_key(Client client, string chanel)
		{
			return chanel == "common" ? "common_" + client.lang : chanel;
		}

		JObject post(Client client, string chanel, JObject post)
		{
			var user = server.chat_user(client.user_id);
			post["post_id"] = next_post_id++;
			post["user_id"] = client.user_id;
			post["name"] = user["name"];
			post["level"] = user["level"];
			post["clan_id"] = server.clan_of(client.user_id);
			post["time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			var key = channel_key(client, chanel);
			var posts = channel(key);
			posts.Add(post);
			if (posts.Count > HISTORY) posts.RemoveAt(0);
			send(key, chanel, "posts", post);
			return post;
		}

		// a channel's posts; a new channel starts with the lines of the other players of data/
		List<JObject> channel(string key)
		{
			List<JObject> posts;
			if (history.TryGetValue(key, out posts)) return posts;
			posts = new List<JObject>();
			var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			foreach (var line in server.chat_lines(key).OrderByDescending(l => (int?)l["ago"] ?? 0))
			{
				var user = (JObject)line["user"];
				var post = new JObject { { "post_id", next_post_id++ }, { "user_id", user["user_id"] }, { "name", user["name"] }, { "level", user["level"] },
					{ "clan_id", user["clan_id"] }, { "text", line["text"] }, { "time", now - ((int?)line["ago"] ?? 0) }, { "premium", false } };
				// a call for help: its capacity and what it holds
				if (line["capacity"] != null)
				{
					post["type"] = "call_clan_help";
					post["capacity"] = line["capacity"];
					post["current_capacity"] = line["current_capacity"] ?? 0;
				}
				posts.Add(post);
			}
			history[key] = posts;
			return posts;
		}

		void send_history(Client client, string chanel)
		{
			var posts = channel(channel_key(client, chanel));
			var message = new JObject { { "chanel", chanel }, { "old", true }, { "posts", new JArray(posts.Select(p => { var c = (JObject)p.DeepClone(); c.Remove("events"); return c; })) } };
			var events = new JArray(posts.Where(p => p["events"] != null).SelectMany(p => (JArray)p["events"]));
			if (events.Count > 0) message["events"] = events;
			write(client, message);
		}

		// to every client on the channel
		void send(string key, string chanel, string kind, JObject item)
		{
			var message = new JObject { { "chanel", chanel }, { kind, new JArray(kind == "posts" ? strip(item) : item) } };
			lock (clients)
				foreach (var c in clients.Where(c => c.user_id != null && channel_key(c, chanel) == key && (!key.StartsWith("clan") || "clan" + c.clan_id == key)))
					write(c, message);
		}

		static JObject strip(JObject post)
		{
			var c = (JObject)post.DeepClone();
			c.Remove("events");
			return c;
		}

		static void write(Client c, JObject message)
		{
			var bytes = Encoding.UTF8.GetBytes(message.ToString(Newtonsoft.Json.Formatting.None) + "\n");
			try { c.stream.Write(bytes, 0, bytes.Length); } catch (Exception) { }
		}
	}
}
