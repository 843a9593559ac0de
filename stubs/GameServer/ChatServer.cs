// Stand-in for the game's chat server: a TCP line server on 127.0.0.1; each line is a JSON command,
// `login` names the user and `post` passes the text to everyone on the channel.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public class ChatServer : IDisposable
	{
		readonly TcpListener listener;
		readonly List<Client> clients = new List<Client>();

		class Client
		{
			public Stream stream;
			public string user_id;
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
				{
					var cmd = JObject.Parse(line);
					if ((string)cmd["cmd"] == "login")
						client.user_id = (string)cmd["user_id"];
					else if ((string)cmd["cmd"] == "post")
					{
						var post = new JObject { { "user_id", client.user_id }, { "text", cmd["text"] }, { "premium", cmd["premium"] },
							{ "time", DateTimeOffset.UtcNow.ToUnixTimeSeconds() } };
						send_all(new JObject { { "chanel", cmd["chanel"] }, { "posts", new JArray(post) } });
					}
				}
			}
			catch (Exception) { }
			lock (clients) clients.Remove(client);
		}

		void send_all(JObject message)
		{
			var bytes = Encoding.UTF8.GetBytes(message.ToString(Newtonsoft.Json.Formatting.None) + "\n");
			lock (clients)
				foreach (var c in clients)
					try { c.stream.Write(bytes, 0, bytes.Length); } catch (Exception) { }
		}
	}
}
