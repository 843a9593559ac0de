/*
 * Loads admin messages sent by the server and keeps only those whose time window covers the
 * current server time and that started no earlier than the user's registration. It also counts the
 * kept messages whose id is above the last id marked read. That last read id is persisted through
 * SettingsManager: AdminMessage reads it when built, and reset_new raises it to the highest id
 * held.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdminMessage {
	public int id;
	public int time_start;
	public int time_end;
	public string title;
	public string text;
	public bool is_new;
	
	public AdminMessage(Hashtable data) {
		id = RtsHash.get_parse_int(data, "id", 0);
		time_start = RtsHash.get_parse_int(data, "time_start", 0);
		time_end = RtsHash.get_parse_int(data, "time_end", 0);
		title = RtsHash.get_string(data, "title", string.Empty);
		text = RtsHash.get_string(data, "text", string.Empty);
		// Read from settings on every construction, so messages from load are judged against
		// whatever reset_new last stored.
		is_new = id > AdminMessagesManager.last_readed_message_id;
	}
}

public class AdminMessagesManager {
	private static List<AdminMessage> _messages;
	private static int _new_messages;

	static AdminMessagesManager() {
		_messages = new List<AdminMessage>();
    }
	
	public static void load(Hashtable data) {
		// Without this key the previous list and new count are left as they were.
		if (data.ContainsKey("admin_messages")) {
			_messages.Clear();
			_new_messages = 0;
			ArrayList values = data["admin_messages"] as ArrayList;
			for (int i = 0; i < values.Count; i++) {
				AdminMessage msg = new AdminMessage(values[i] as Hashtable);
				if (apply_filters(msg)) {
					_messages.Add(msg);
					if (msg.is_new) {
						_new_messages++;
					}
				}
			}
		}
	}
	
	public static IEnumerable messages() {
		for (int i = 0; i < _messages.Count; i++) {
			yield return _messages[i];
		}
	}
	
	/// <summary>
	/// Keeps a message only when time_start &lt;= server time, time_start &gt;= register_time and
	/// time_end &gt;= server time; e.g. with server time 500, a message spanning 400 to 600 passes,
	/// one ending at 499 is dropped.
	/// </summary>
	private static bool apply_filters(AdminMessage message) {
		if (message.time_start > Config.scene.server_time) {
			return false;
		}
		if (message.time_start < Config.app_user.register_time) {
			return false;
		}
		if (message.time_end < Config.scene.server_time) {
			return false;
		}
		return true;
	}
	
	public static bool has_new {
		get {
			return new_massage_count > 0;
		}
	}
	
	/// <summary>
	/// Only messages that passed the filters can set the stored id; with an empty list the stored
	/// value becomes 0.
	/// </summary>
	public static void reset_new() {
		_new_messages = 0;
		int max_id = 0;
		foreach (AdminMessage msg in _messages) {
			msg.is_new = false;
			max_id = Mathf.Max(max_id, msg.id);
		}
		last_readed_message_id = max_id;
	}
	
	public static int new_massage_count {
		get {
			return _new_messages;
		}
	}
	
	public static int last_readed_message_id {
		get {
			return SettingsManager.read_int("last_readed_admin_message_id", 0);
		}
		set {
			SettingsManager.write_int("last_readed_admin_message_id", value);
		}
	}
} // class AdminMessagesManager
