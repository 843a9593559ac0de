/*
 * Caches clan details by clan id and collects callbacks for clans still being fetched. A load
 * request is answered from the cache, or else queues at most one get_clan_info command per clan.
 * The response handler stores the result, refreshes the clan list entry and runs each waiting
 * callback once.
 */
using System;
using System.Collections;
using UnityEngine;

public class ClanInfoManager {
	private static Hashtable _cached_infos;
	/// <summary>
	/// Maps a clan id to a combined ClanInfoDelegate; adding to a missing entry starts from null,
	/// so the first callback becomes the whole chain.
	/// </summary>
	private static Hashtable _delegates;

	static ClanInfoManager() {
		_cached_infos = new Hashtable();
		_delegates = new Hashtable();
	}

	public static void load_clan_info(int clan_id, ClanInfoDelegate on_loaded, bool is_reload = false) {
		// A cached clan is answered at once unless is_reload forces a fresh request.
		if (_cached_infos.ContainsKey(clan_id) && !is_reload) {
			on_loaded(_cached_infos[clan_id] as ClanInfoBase);
			Config.gui_manager.refresh_gui();
		} else {
			bool is_in_queue = false;
			// Skips queuing a second request for the same clan. In that case on_loaded is added
			// to the callbacks already waiting on that clan's reply.
			Config.request_queue.with_commands("get_clan_info", delegate(RequestData r) {
				if (r.data.ContainsKey("clan_id")) {
					int r_clan_id = int.Parse(r.data["clan_id"].ToString());
					if (clan_id == r_clan_id) {
						is_in_queue = true;
					}
				}
			});
			if (!is_in_queue) {
				Config.request_queue.add_queued_command("get_clan_info", new Hashtable { { "clan_id", clan_id } });
			}
			_delegates[clan_id] = (_delegates[clan_id] as ClanInfoDelegate) + on_loaded;
		}
	}

	public static void load_clan_info(Hashtable clan_data) {
		var clan_info = ClanInfoBase.from_json_data(clan_data);
		ClanManager.update_clan(clan_info.Clan);
		clan_info.receive_time = Config.scene.server_time;
		_cached_infos[clan_info.Clan.Id] = clan_info;

		if (_delegates.ContainsKey(clan_info.Clan.Id)) {
			// Each waiting callback is called on its own so a dead target can be skipped without
			// stopping the rest; the entry is removed afterwards, so callbacks run only once.
			foreach (Delegate dlgt in (_delegates[clan_info.Clan.Id] as ClanInfoDelegate).GetInvocationList()) {
				if (is_valid_delegate(dlgt)) {
					(dlgt as ClanInfoDelegate)(clan_info);
				} else {
					Debug.LogWarning("Caught invalid delegate callback!!!");
				}
			}

			_delegates.Remove(clan_info.Clan.Id);
		}
	}

	private static bool is_valid_delegate(Delegate del) {
		object target = del.Target;
		// A destroyed MonoBehaviour compares equal to null under Unity's equality. Delegates with
		// no target, such as static methods, are rejected too.
		return target != null && (!(target is MonoBehaviour) || (target as MonoBehaviour) != null);
	}

	public static bool contains(int clan_id) {
		return _cached_infos.ContainsKey(clan_id);
	}

	public static ClanInfoBase get_clan_info(int clan_id) {
		return !_cached_infos.ContainsKey(clan_id) ? null : _cached_infos[clan_id] as ClanInfoBase;
	}

	public static void syncronize(int clan_id, int server_update_time) {
		if (contains(clan_id)) {
			ClanInfoBase clan_info = get_clan_info(clan_id);
			// A refetch is queued only when the server's update time is newer than the cached one.
			if (server_update_time > clan_info.Clan.UpdateTime) {
				Config.request_queue.add_queued_command("get_clan_info", new Hashtable { { "clan_id", clan_id } });
			}
		}
	}

	public static bool is_info_deprecated(int clan_id) {
		// A clan missing from the cache counts as deprecated too.
		return !contains(clan_id) || Config.scene.server_time - get_clan_info(clan_id).receive_time > SharedConfig.clan_info_refresh_interval;
	}

	public static void check_as_existing(int clan_id) {
		if (_cached_infos.ContainsKey(clan_id)) {
			var clan = _cached_infos[clan_id] as ClanInfoBase;
			if (clan.Clan.IsDeleted) {
				_cached_infos.Remove(clan_id);
			}
		}
	}
}
