/*
 * Keeps a TCP connection to a chat server and moves JSON lines between it and the chat panel.
 * connect picks a server from the viewer id and starts a background thread. That thread logs in
 * and reads newline-delimited messages into a synchronized queue. Update, on the main thread,
 * reconnects when the socket is down and otherwise hands one queued message per frame to
 * parse_response. Outgoing commands are serialized to JSON and written with a trailing newline by
 * write_to_socket. Hidden users are stored as expiry times, and item donations are sent one at a
 * time, each finished only when the matching chat event arrives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChatManager : MonoSingleton<ChatManager> {
	#region member variables

	/// <summary>
	/// Byte value 10 is the newline that ends each incoming message; write_to_socket ends outgoing
	/// messages with the same character.
	/// </summary>
	private const int DELIMITER = 10;

	private System.Net.Sockets.Socket socket;
	private System.Net.Sockets.NetworkStream stream;

	/// <summary>
	/// Filled by the reader thread and drained by Update on the main thread, which is why Awake
	/// wraps it with Queue.Synchronized.
	/// </summary>
	private Queue _queue_messages;

	/// <summary>
	/// Time.time after which Update may call connect again; reset sets it to float.MaxValue so no
	/// retry falls due.
	/// </summary>
	private float _reconnect_timer;
	private System.Threading.Thread _current_thread;
	private bool _need_reconnect;
	private Hashtable _hide_users;
	private string _server;
	private int _port;
	/// <summary>
	/// Donate command that has been sent and is waiting for its chat event; while it is set,
	/// process_next_donate_cmd sends nothing else.
	/// </summary>
	private Hashtable _current_donate_cmd;
	private List<Hashtable> _donate_queue = new List<Hashtable>();

	#endregion

	#region MonoSingleton overrides

	private void Awake() {
		string str = PlayerPrefs.GetString("chat_hide");
		if (string.IsNullOrEmpty(str)) {
			str = "{}";
		}
		// Hidden users map a user id to the server time at which the hide expires.
		_hide_users = SettingsManager.chat_hide_data.hashtableFromJson();
		_queue_messages = Queue.Synchronized(new Queue());
		// A socket exists from the start so Update and write_text can read socket.Connected before
		// any connect has run.
		socket = new System.Net.Sockets.Socket(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
	}

	#endregion

	public void reset() {
		disconnect();
		_reconnect_timer = float.MaxValue;
		_queue_messages.Clear();
		_need_reconnect = false;
	}

	public void select_server() {
		// Picks a server deterministically per viewer: the hash modulo the list length selects an
		// entry of the form host:port. For example a hash of -7 with three servers gives -7 % 3 =
		// -1, and Mathf.Abs turns it into index 1.
		long hash = Config.viewer_id.GetHashCode();
		int index = Mathf.Abs((int)(hash % SharedConfig.chat_servers.Length));
		string[] data = SharedConfig.chat_servers[index].Split(':');
		_server = data[0];
		_port = int.Parse(data[1]);
	}

	#region socket functions

	public void connect() {
		RtsDebug.Log("Chat", "Trying to connect chat...");

		if (string.IsNullOrEmpty(_server)) {
			select_server();
		}

		// очищаем все формы чата
		Clear();
		// Tells Update to keep retrying; if this attempt fails, the timer set next lets Update
		// call connect again five seconds later.
		_need_reconnect = true;
		// пытаемся соединиться только через 5 секунд, сек
		_reconnect_timer = Time.time + 5.0f;
		// закроем текущий сокет, если он есть
		if (_current_thread != null) {
			// A closed socket cannot connect again, so a fresh one replaces it before the new
			// thread starts.
			try {
				socket.Close();
				socket = new System.Net.Sockets.Socket(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
				if (stream != null) {
					stream.Dispose();
				}
			} catch (System.Exception e) {
				Debug.Log(e.Message);
				Debug.Log(e.StackTrace);
			}
		}
		// запускаем новый поток
		_current_thread = new System.Threading.Thread(thread_loop);
		_current_thread.Start();
	}

	public void disconnect() {
		if (_current_thread != null) {
			socket.Close();
			if (stream != null) {
				stream.Dispose();
			}
		}
	}

	/// <summary>
	/// Runs on the background thread. If Connect throws, the thread ends with the socket
	/// unconnected, which Update treats as a reason to reconnect once the timer has passed.
	/// </summary>
	private void thread_loop() {
		RtsDebug.Log("Chat", "Connecting chat to " + _server + ":" + _port);
		try {
			socket.Connect(_server, _port);
		} catch (System.Exception e) {
			Debug.Log(e);
			return;
		}
		stream = new System.Net.Sockets.NetworkStream(socket);
		// при соединении высылаем идентификатор
		var data = new Hashtable {
          { "cmd", "login" },
          { "user_id", Config.viewer_id },
          { "lang", LanguageManager.current_lang},
        };
		// Login is sent before anything else, carrying the user id and the current language.
		write_to_socket(data.toJson());
		try {
			// начинаем считывать входящие сообщения
			string resp = string.Empty;
			// Bytes are collected until a newline, and each complete line is queued without its
			// delimiter.
			while (socket.Connected && stream.CanRead) {
				int x = stream.ReadByte();
				if (x == DELIMITER) {
					_queue_messages.Enqueue(resp);
					resp = string.Empty;
				} else {
					// ReadByte returns -1 at end of stream; the loop ends there, and Disconnect clears
					// Connected so that Update connects again.
					if (x == -1) {
						socket.Disconnect(false);
						break;
					}
					// Each byte becomes one char, so multi-byte UTF-8 text arrives as a run of
					// single-byte chars; parse_response later converts the line from iso-8859-1 to
					// UTF-8 to rebuild it.
					resp += char.ConvertFromUtf32(x);
				}
			}
		} catch (System.Exception e) {
			Debug.Log(e);
		}
	}

	private void parse_response(string resp) {
		// Lines that come in while Config.is_connected is false are dropped, not kept for later.
		if (string.IsNullOrEmpty(resp) || !Config.is_connected) {
			return;
		}
		resp = EncodingHelper.convert(System.Text.Encoding.GetEncoding("iso-8859-1"), System.Text.Encoding.UTF8, resp);

		Hashtable data = resp.hashtableFromJson();
		if (data == null) {
			return;
		}
		// The mere presence of an "old" key marks the message as history; such posts are still
		// shown but do not update member online times.
		bool old = data.ContainsKey("old");
		string channel = data["chanel"].ToString();
		// сообщения в чате
		var posts = data["posts"] as System.Collections.ArrayList;
		if (posts != null) {
			for (int i = 0; i < posts.Count; i++) {
				Config.gui_manager.chat_panel.add_line(channel, posts[i] as Hashtable, old);
				// Posts on clan channels may carry clan actions such as leaving or kicks, which
				// process_clan_post handles.
				if (channel.StartsWith("clan")) {
					process_clan_post(posts[i] as Hashtable);
				}
				if (!old) {
					try_update_user(posts[i] as Hashtable);
				}
			}
		}
		var events = data["events"] as System.Collections.ArrayList;
		if (events != null) {
			for (int i = 0; i < events.Count; i++) {
				Config.gui_manager.chat_panel.add_event(channel, events[i] as Hashtable, old);
				// Every event is checked against the pending donation so the donate queue can move
				// on.
				check_my_donate_event(events[i] as Hashtable);
			}
		}
	}

	private void try_update_user(Hashtable data) {
		if (data.ContainsKey("user_id") && data.ContainsKey("clan_id")) {
			int time = data.get_chat_message_creation_time();
			var clan_id = int.Parse(data["clan_id"].ToString());
			// Only clans already in the ClanInfoManager cache are updated; no load is started for
			// other clans.
			if (ClanInfoManager.contains(clan_id)) {
				string user_id = data["user_id"].ToString();
				ClanInfoBase clan = ClanInfoManager.get_clan_info(clan_id);
				clan.update_clan_member_online_time(user_id, time);
			}
		}

	}

	public void Clear() {
		// защита, т.к. иначе отваливается при смерти сервера и пересоздании GameState,
		//  gui_manager пересоздается, но интерфейс не успевает загрузиться (отрисоваться)
		if (Config.gui_manager && Config.gui_manager.chat_panel) {
			Config.gui_manager.chat_panel.reset();
		}
	}

	#endregion

	#region MonoBehaviour

	public void Update() {
		if (!Config.is_connected) {
			return;
		}
		// на клиенте нет сокета
		if (socket == null || !socket.Connected) {
			// если еще пора не подключаться, сек
			if (_need_reconnect && _reconnect_timer < Time.time) {
				// connect pushes the timer five seconds ahead, so while the connection stays down
				// retries happen at most once every five seconds.
				connect();
			}
		}
		// дергаем очередное сообщение в чате
		else if (_queue_messages.Count > 0) {
			var item = _queue_messages.Dequeue() as string;
			parse_response(item);
			Config.gui_manager.chat_panel.update_chat();
		}
	}

	public void OnDisable() {
		if (socket != null) {
			socket.Close();
		}
	}

	#endregion

	#region network

	public void write_text(string chanel, string text) {
		text = text.RemoveSurrogateParis().stripNonASCII();
		// The empty check follows the stripping, so text made only of surrogate pairs or non-ASCII
		// characters is not sent.
		if (!socket.Connected || string.IsNullOrEmpty(text)) {
			return;
		}
		// Messages are cut to at most 160 characters.
		text = text.Substring(0, Mathf.Min(160, text.Length));

		// A chat-banned user gets an alert with the ban end time and reason, and nothing is sent.
		if (Config.app_user.is_chat_banned) {
			var chat_banned_text = LanguageManager.get_key("chat_banned_text", StringHelper.time_to_date(Config.app_user.chat_ban_time, false));
			chat_banned_text += "\n\n";
			chat_banned_text += LanguageManager.get_key("chat_ban_reason_text") + " " + LanguageManager.get_key("chat_ban_reason" + Config.app_user.chat_ban_reason);
			var data = new Hashtable();
			data.Add("title", LanguageManager.get_key("chat_banned_title"));
			data.Add("text", chat_banned_text);
			GenericBaseDialog<AlertDialog>.show_dialog(data);
		} else {
			var data = new Hashtable {
        { "cmd", "post" },
        { "chanel", chanel },
        { "text", text },
        { "premium", Config.app_user.premium_active }
      };
			write_to_socket(data.toJson());
		}
	}

	public void call_clan_help(int current_capacity, int capacity, string text) {
		text = text.RemoveSurrogateParis().stripNonASCII();
		var data = new Hashtable {
      { "cmd", "call_clan_help" },
      { "current_capacity", current_capacity },
      { "capacity", capacity },
      { "text", text },
      { "premium", Config.app_user.premium_active }
    };
		write_to_socket(data.toJson());
	}

	public void send_clan_action(Hashtable param) {
		var data = new Hashtable {
			{ "cmd", "clan_action" },
			{ "data", param.toJson()}
		};
		write_to_socket(data.toJson());
	}

	public void share_replay(AttackListItemBase attack_log_item) {
		// The current user is the attacker when IsAttack is true and the victim otherwise; the
		// other name comes from the log item.
		var attacker_name = attack_log_item.IsAttack ? Config.app_user.display_name : attack_log_item.display_name;
		var victim_name = !attack_log_item.IsAttack ? Config.app_user.display_name : attack_log_item.display_name;
		var post_data = new Hashtable {
      { "title", LanguageManager.get_key("сhat_replay_title", attacker_name, victim_name) },
      { "percents", attack_log_item.Buildings },
      { "replay", attack_log_item.ReplayFilename }
    };
		var data = new Hashtable {
      { "cmd", "share_replay" },
      { "data", post_data.toJson() },
      { "premium", Config.app_user.premium_active }
    };
		write_to_socket(data.toJson());
	}

	public void update_user() {
		var data = new Hashtable {
      { "cmd", "update_user" },
    };
		write_to_socket(data.toJson());
	}

	public void update_lang() {
		var data = new Hashtable {
      { "cmd", "change_lang" },
      { "lang", LanguageManager.current_lang },
    };
		write_to_socket(data.toJson());
		Config.gui_manager.chat_panel.clear_common_chat();
	}

	public void update_clan() {
		var data = new Hashtable {
      { "cmd", "update_clan" },
			{ "clan_id", Config.app_user.clan_id }
    };
		write_to_socket(data.toJson());
	}

	private void write_to_socket(string data) {
		// Commands written before the reader thread has created the stream, or once it can no
		// longer write, are dropped silently.
		if (stream == null || !stream.CanWrite) {
			return;
		}
		try {
			var sw = new System.IO.StreamWriter(stream);
			sw.Write(data);
			// The newline ends the message, matching the delimiter the reader splits incoming
			// lines on.
			sw.Write('\n');
			sw.Flush();
		} catch (System.Exception e) {
			RtsDebug.Log("Chat", string.Empty + e.ToString());
			// будем пересоединяться
			_need_reconnect = true;
			// закрыимаем сокет, если не получится, то все равно
			try {
				// Disconnecting leaves socket.Connected false, so Update reconnects once the timer
				// allows.
				socket.Disconnect(false);
			} catch (System.Exception) {
			}
		}
	}

	#endregion

	#region hide users

	/// <summary>
	/// Returns true while the stored expiry lies in the future; an expired entry is removed and the
	/// shortened table saved, so each stale entry is cleaned up on its first check.
	/// </summary>
	public bool is_user_hided(string user_id) {
		if (_hide_users.ContainsKey(user_id)) {
			if ((int)_hide_users[user_id] > Config.scene.server_time) {
				return true;
			}

			_hide_users.Remove(user_id);
			SettingsManager.chat_hide_data = _hide_users.toJson();
		}
		return false;
	}

	public void hide_user(string user_id) {
		add_to_hide(user_id);
		Config.gui_manager.chat_panel.update_chat();
	}

	private void add_to_hide(string user_id) {
		// игноируем сообщения от этого пользователя сроком на час
		_hide_users[user_id] = Config.scene.server_time + 60 * 60;
		// The table is saved after each change. Example: with server_time 1000 the user stays
		// hidden until 4600.
		SettingsManager.chat_hide_data = _hide_users.toJson();
	}

	#endregion

	#region donate item

	/// <summary>
	/// Donations are queued and sent in order, one at a time; the next command goes out only after
	/// the current one completes through check_my_donate_event.
	/// </summary>
	public void donate_item(int post_id, int item_id, int level, int size) {
		Hashtable data = new Hashtable {
      { "cmd", "donate_item" },
      { "size", size},
      { "level", level},
      { "post_id", post_id},
      { "item_id", item_id}
    };

		_donate_queue.Add(data);
		process_next_donate_cmd();
	}

	public void check_my_donate_event(Hashtable ev) {
		if (_current_donate_cmd == null) {
			return;
		}

		// Only events for the same post made by the current user match; events from other users
		// leave the pending command in place.
		if (_current_donate_cmd["post_id"].ToString() == ev["post_id"].ToString() && ev["user_id"].ToString() == Config.app_user.user_id) {
			var item_id = int.Parse(ev["item_id"].ToString());
			var post_id = int.Parse(ev["post_id"].ToString());
			ChatLine line = Config.gui_manager.chat_panel.get_line_by_post_id(post_id);
			// When the post's line is found, donate_unit is queued with donate_complete as its
			// callback; otherwise the pending command is finished at once so the queue does not
			// stall.
			if (line) {
				Config.request_queue.add_queued_command("donate_unit",
																							new Hashtable {
						{ "item_id", item_id },
						{ "second_user_id", line.user_id },
						{ "level", UpgradesManager.get_unit_level(DataListBase<ObjectsList, Baseclass>.get_by_id(item_id)) },
						{ "donation_id", _current_donate_cmd["post_id"] },
					},
																							donate_complete);
			} else {
				donate_complete();
			}
		}
	}

	private void donate_complete() {
		_current_donate_cmd = null;
		process_next_donate_cmd();
	}

	/// <summary>
	/// Takes the oldest command; if can_donate rejects it, it is discarded and the method recurses
	/// to the next, so a run of invalid commands is skipped in one call.
	/// </summary>
	private void process_next_donate_cmd() {
		if (_current_donate_cmd == null && _donate_queue.Count > 0) {
			_current_donate_cmd = _donate_queue[0];
			_donate_queue.RemoveAt(0);
			// These casts hold because donate_item stores both values as int.
			int post_id = (int)_current_donate_cmd["post_id"];
			int item_id = (int)_current_donate_cmd["item_id"];
			if (can_donate(post_id, item_id)) {
				write_to_socket(_current_donate_cmd.toJson());
			} else {
				_current_donate_cmd = null;
				process_next_donate_cmd();
			}
		}
	}

	/// <summary>
	/// A donation needs the chat panel to accept the item for the post and at least one of that
	/// item in stock.
	/// </summary>
	private bool can_donate(int post_id, int item_id) {
		if (!Config.gui_manager.chat_panel.can_donate_item(post_id, DataListBase<ObjectsList, Baseclass>.get_by_id(item_id))) {
			return false;
		}

		if (ItemsManager.count_by_id(item_id) <= 0) {
			return false;
		}

		return true;
	}

	#endregion

	/// <summary>
	/// Clan action posts carry a JSON object in their text field, whose type says what happened.
	/// </summary>
	private void process_clan_post(Hashtable data) {
		string type = !data.ContainsKey("type") || data["type"] == null ? string.Empty : data["type"].ToString();
		if (type != "clan_action") {
			return;
		}
		var text = !data.ContainsKey("text") || data["text"] == null ? null : data["text"].ToString().hashtableFromJson();
		if (text == null) {
			return;
		}
		string action_type = !text.ContainsKey("type") || text["type"] == null ? string.Empty : text["type"].ToString();

		string user_id = string.Empty;
		// For leave_clan the affected member is the poster; for kick it is kicked_user_id, and
		// kicking the current user also queues a sync request.
		if (action_type == "leave_clan") {
			user_id = data["user_id"].ToString();
		}
		if (action_type == "kick" && text.ContainsKey("kicked_user_id")) {
			user_id = text["kicked_user_id"].ToString();
			if (user_id == Config.app_user.user_id) {
				Config.request_queue.add_queued_command("sync");
			}
		}

		// Any named action rechecks the help buttons on that member's help lines in clan chat.
		if (!string.IsNullOrEmpty(action_type)) {
			foreach (ChatLine l in Config.gui_manager.chat_panel.AllClanChatLines) {
				if (l.is_help && l.user_id == user_id) {
					l.check_help_btn(true);
				}
			}
		}
	}

}
