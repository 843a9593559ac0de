/*
 * Holds the list of clans last received from the server and sends clan list requests, skipping one
 * when an equal request is already queued. load_clans_all replaces the list, drops cached infos
 * for deleted clans and then notifies listeners.
 */
using System.Collections;
using System.Collections.Generic;

public class ClanManager {
	private static List<ClanItemBase> _clans;
	public static SimpleDelegate OnClanListLoaded;
	public static bool loaded;

	static ClanManager () {
		_clans = new List<ClanItemBase>();
	}

	public static void load_clans_all(Hashtable clans_list) {
		_clans.Clear();
		if (clans_list != null) {
			foreach (DictionaryEntry kvp in clans_list) {
				var clan = kvp.Value as Hashtable;
				var item = ClanItemBase.from_json_data(clan);
				_clans.Add(item);
				ClanInfoManager.check_as_existing(item.Id);
			}
		}

		if (OnClanListLoaded != null) {
			OnClanListLoaded();
		}

		// loaded becomes true only after OnClanListLoaded has run.
		loaded = true;
	}

	public static IEnumerable<ClanItemBase> all_clans() {
		foreach (var clan in _clans) {
			yield return clan;
		}
	}

	public static void update_clan_list() {
		send_clan_list_request(null);
	}

	public static void update_clan_list(string name) {
		send_clan_list_request(new Hashtable { { "name", name } });
	}

	private static void send_clan_list_request(Hashtable data) {
		bool is_in_queue = false;
		// Two requests count as equal when both carry the same name, or when neither has a name.
		string name = data == null || !data.ContainsKey("name") ? null : data["name"].ToString();
		Config.request_queue.with_commands("clan_list",
			delegate(RequestData r) {
				if (r.data.ContainsKey("name")) {
					if (r.data["name"].ToString() == name) {
						is_in_queue = true;
					}
				} else if (name == null) {
					is_in_queue = true;
				}
			});
		if (!is_in_queue) {
			Config.request_queue.add_queued_command("clan_list", data);
		}
	}

	public static void update_clan(ClanItemBase clan) {
		// Only clans already in the list are replaced, and the replacement moves to the end.
		var clan_to_update = _clans.Find(obj => obj.Id == clan.Id);
		if (clan_to_update != null) {
			_clans.Remove(clan_to_update);
			_clans.Add(clan);
		}
	}

	public static void process_clan_event(Hashtable ev) {
		ChatManager.Instance.send_clan_action(ev);
	}
}
