/*
 * Indexes every level from PveList by id and by key, applies loaded per-user progress, answers
 * whether a level may start, and plays a level's opening dialog. start_pve picks the level and its
 * scenario, and init_dialog hides four attack panels and locks the field. Each dialog's close
 * callback advances to the next entry. After the last entry the panels come back, the field
 * unlocks and the level's start event is dispatched.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PveManager {
	public static SimpleDelegate on_load;

	private static bool _loaded = false;

	private static Hashtable _id_to_pve = new Hashtable();
	private static Hashtable _key_to_pve = new Hashtable();

	//--------------------------------DIALOG-------------------------------------

	private static AudioClip current_voice = null;

	private static Hashtable[] scenario = null;
	private static int scenario_index = 0;

	private static UserPve current_pve = null;

	private static SimpleDelegate _on_loaded = null;

	public static EventDispatcher events = new EventDispatcher();

	/// <summary>
	/// Builds the indexes as soon as the class is first used.
	/// </summary>
	static PveManager() {
		reset();
	}

	public static void reset() {
		_id_to_pve.Clear();
		_key_to_pve.Clear();
		_loaded = false;

		foreach(DictionaryEntry entry in PveList.data) {
			UserPve pve = new UserPve(entry.Key.ToString(), entry.Value as Hashtable);
			_id_to_pve[pve.level_id] = pve;
			_key_to_pve[pve.key] = pve;
		}
	}

	public static UserPve pve_by_id(int level_id) {
		return _id_to_pve[level_id] as UserPve;
	}

	public static void load(SimpleDelegate on_loaded = null) {
		_on_loaded = on_loaded;
		// The server reply runs on_pve_load, which marks loading done and calls the callback
		// stored here; a later call replaces an earlier callback.
		Config.request_queue.add_queued_command("load_pve", null,on_pve_load);
	}

	private static void on_pve_load() {
		_loaded = true;
		if(_on_loaded != null) {
			_on_loaded();
		}
	}

	public static void load_pve(ArrayList items, bool all_field) {
		for(int i = 0; i < items.Count; ++i) {
			Hashtable data = items[i] as Hashtable;
			int id = int.Parse(data["level_id"].ToString());
			// Each item is matched to an already indexed level by its level_id.
			UserPve pve = _id_to_pve[id] as UserPve;

			pve.load(data);

			foreach(string id_frnd in pve.friends) {
				if (socialapi.FriendsAppList.issetFriendById(id_frnd)) {
					socialapi.FriendsAllList.getFriendById(id_frnd).addFlag((int)FriendInfo.FriendFlag.PVE);
				}
			}
			// An empty list leaves the loaded flag unchanged, yet on_load still fires.
			_loaded = true;
		}

		if (on_load != null) {
			on_load();
		}
	}

	public static bool can_start_pve(UserPve pve) {
		// Any single completed requirement is enough; a level with no requirements can always
		// start.
		foreach(string key in pve.require) {
			UserPve pve_cmp = _key_to_pve[key.ToString()] as UserPve;
			if(pve_cmp.completed) {
				return true;
			}
		}
		return pve.require.Length == 0;
	}

	public static bool can_start_friends(UserPve pve) {
		if(pve.need_friends == 0 || pve.need_friends <= pve.friends.Length) {
			return true;
		}

		return false;
	}

	public static bool loaded {
		get { return _loaded; }
		set { _loaded = value; }
	}

	public static int current_stars {
		get {
			int num = 0;
			// Sums stars over all indexed levels, including those whose progress was never loaded.
			foreach(DictionaryEntry entry in _id_to_pve) {
				UserPve pve = entry.Value as UserPve;
				num += pve.stars;
			}
			return num;
		}
	}

	public static IEnumerable all_pves() {
		foreach(DictionaryEntry en in _id_to_pve) {
			yield return en.Value as UserPve;
		}
	}

	//--------------------------------DIALOG-------------------------------------
	
	public static void init_dialog() {
		if(scenario != null) {
			Config.gui_manager.attack_player_panel.gameObject.SetActive(false);
			Config.gui_manager.attack_units_panel.gameObject.SetActive(false);
			Config.gui_manager.resources_panel.gameObject.SetActive(false);
			Config.gui_manager.attack_bottom_panel.gameObject.SetActive(false);

			Config.field.lock_field();

			show_dialog();

		}
	}

	public static void start_pve(int id) {
		current_pve = pve_by_id(id);
		scenario_index = 0;	

		// A missing level leaves scenario null, so init_dialog does nothing and the field stays
		// unlocked.
		scenario = (current_pve == null) ? null : current_pve.scenario;
	
		init_dialog();
	}

	private static void show_dialog() {
		Hashtable elem = scenario[scenario_index];
		string _text = LanguageManager.get_key(elem["text"].ToString());

		bool man = (elem["sex"].ToString() == "male"); 

		// The voice entry is a format string whose {0} takes the current language; no entry gives
		// an empty voice.
		string voice = string.Format(RtsHash.get_string( elem,"voice", string.Empty ), LanguageManager.current_lang);

		var param = new Hashtable();
		param.Add("text", _text);
		param.Add("on_close", new SimpleDelegate(next_dialog));
		param.Add("animate", true);
		param.Add("man", man);
		param.Add("voice",voice);
		param.Add("side", UIAnchor.Side.Bottom);
		GenericBaseDialog<NotifyDialog>.show_dialog(param);
	}

	private static void next_dialog() {
		// With three entries, closing entries 0 and 1 shows the next one, and closing entry 2
		// makes the index 3 and ends the scenario.
		if(++scenario_index >= scenario.Length) {
			end_start_scenario();
		}else {
			show_dialog();
		}
	}

	private static void end_start_scenario() {
		Config.gui_manager.attack_player_panel.gameObject.SetActive(true);
		Config.gui_manager.attack_units_panel.gameObject.SetActive(true);
		Config.gui_manager.resources_panel.gameObject.SetActive(true);
		Config.gui_manager.attack_bottom_panel.gameObject.SetActive(true);

		Config.field.unlock_field();
		try_dispatch_on_start_event();
	}

	private static void try_dispatch_on_start_event() {
		string on_start_event = current_pve.on_start_event;
		// Levels without a start event finish silently.
		if(!string.IsNullOrEmpty(on_start_event)) {
			events.dispatchEvent(new PveEvent(on_start_event, current_pve));
		}
	}

	public static UserPve get_current_pve { get { return current_pve; } }
}
