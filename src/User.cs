/*
 * Holds one player's profile as loaded from server JSON. It turns stored absolute timestamps into
 * remaining-seconds properties measured against Config.scene.server_time, and derives level, rank,
 * league and premium state from SharedConfig tables. from_json_data fills the fields and
 * to_json_data writes a subset back. When tick is called repeatedly for a user other than the app
 * user, it drives the view-then-attack countdown. UserInbox is a separate record for one inbox
 * message, with the same from/to JSON pair.
 */
using System.Linq;
using UnityEngine;
using System.Collections;
using System;

public class User
{
	// user.role flags
	public const int ROLE_TESTER = 1;
	public const int ROLE_MODERATOR = 2;

	public int id;
	public string user_id = string.Empty;
	public PLong money = 0L;
	public PInt gold = 0;
	public PLong bonus_money = 0L;
	public PLong bonus_gold = 0L;
	public PLong max_money = 1L;
	public PInt level = 0;
	public int level_id;
	public PInt hq_level = 1;
	// stupid, but will remain for a while for backward compatibility
	public int disable_shield;
	public int bonus_time_1;
	public int bonus_time_2;
	public int bonus_time_3;
	private PInt _props_time; // current time + props cooldown
	private PInt _shield_time; // current time + shield cooldown
	private PInt _view_time; // cooldown for seeing new units on attack screen
	/// <summary>
	/// Absolute server time at which the attack phase ends; attack_time exposes it as seconds
	/// remaining.
	/// </summary>
	private PInt _attack_time;
	public string defence_units;
	public string old_defence_data;
	public PInt exp = 0;
	public PInt premium_time = 0;
	public PInt elo_win;
	public PInt elo_lose;
	public PInt rating;
	public PInt old_rating;
	public PInt inventory_size;
	public PInt max_workers = 2;
	private PInt _used_workers = 0;
	public PInt color = -1;
	string _name = "Noname";
	public string race = "human";
	public string lang = string.Empty;
	public string token;
	public int msg_count;

	public int clan_id;
	ClanUserBase clan_user;

	bool _attack_ended;

	public User()
	{
		gold = 0;
		money = 0L;
		// Starting at int.MaxValue means the first check_inbox never queues a load; it only
		// records the baseline time.
		_last_inbox_time = int.MaxValue;
		_new_inbox_time = 0;

		// get_counter needs a non-null table before the first load; from_json_data replaces it.
		_counters = new Hashtable();
	}

	public int props_time
	{
		get {
			return _props_time;
		}
	}

	/// <summary>
	/// Seconds of shield left. This goes negative once the shield has expired, unlike attack_time
	/// and view_time, which clamp at 0.
	/// </summary>
	public int shield_time
	{
		get {
			return _shield_time - Config.scene.server_time;
		}
	}

	public int attack_time
	{
		get {
			return Mathf.Max(_attack_time - Config.scene.server_time, 0);
		}
		// The setter takes a duration and stores an absolute deadline: at server_time 1000,
		// setting 60 stores 1060, and the getter then reads 60 down to 0.
		set {
			_attack_time = Config.scene.server_time + value;
		}
	}

	public int view_time
	{
		get {
			return Mathf.Max(_view_time - Config.scene.server_time, 0);
		}
		set {
			_view_time = Config.scene.server_time + value;
		}
	}

	public string session_id
	{
		get {
			return _session_id;
		}
	}

	public bool attack_ended
	{
		get {
			return _attack_ended;
		}
		// Also clears the viewing and attacking flags, so tick stops firing transition callbacks
		// for a finished attack.
		set {
			_attack_ended = value;
			_is_attacking = false;
			_is_viewing = false;
		}
	}

	public ClanUserBase ClanUser
	{
		set {
			clan_user = value;
		}
		get {
			return clan_user;
		}
	}

	/// <summary>
	/// Needs both a nonzero clan_id and an attached ClanUser object.
	/// </summary>
	public bool has_clan
	{
		get {
			return clan_id != 0 && clan_user != null;
		}
	}

	public int tutorial_flag;
	public int role;
	public int chat_ban_time;
	public int chat_ban_reason;
	private int _daily_gifts_time;

	public string last_drop;

	private int _last_payment_time;
	private int _register_time;
	private int _count_battles;
	private int _last_training_time;
	private int _last_transaction_level;
	private int _last_inbox_time;
	private int _new_inbox_time;
	private string _ab_group = "a";

	/// <summary>
	/// Keys read without a ContainsKey check are required, and a missing one throws on ToString or
	/// Parse. Optional keys keep their previous values when absent, except level_id and last_drop,
	/// which are reset.
	/// </summary>
	public void from_json_data(Hashtable data)
	{
		id = int.Parse(data["id"].ToString());
		user_id = data["user_id"].ToString();
		max_money = long.Parse(data["max_money"].ToString());
		// max_money is parsed first because money is clamped to it: a cap of 1000 and a stored
		// 1500 give money 1000.
		money = Math.Min(max_money, long.Parse(data["money"].ToString()));
		gold = int.Parse(data["gold"].ToString());
		level = int.Parse(data["level"].ToString());
		hq_level = int.Parse(data["hq_level"].ToString());
		exp = int.Parse(data["exp"].ToString());

		_shield_time = int.Parse(data["shield_time"].ToString());
		disable_shield = int.Parse(data["disable_shield"].ToString());
		bonus_time_1 = int.Parse(data["bonus_time_1"].ToString());
		bonus_time_2 = int.Parse(data["bonus_time_2"].ToString());
		bonus_time_3 = int.Parse(data["bonus_time_3"].ToString());
		_props_time = int.Parse(data["props_time"].ToString());
		_view_time = int.Parse(data["view_time"].ToString());
		_attack_time = int.Parse(data["attack_time"].ToString());

		rating = int.Parse(data["rating"].ToString());
		inventory_size = int.Parse(data["inventory_size"].ToString());
		color = int.Parse(data["color"].ToString());


		if (data.ContainsKey("level_id"))
			level_id = int.Parse(data["level_id"].ToString());
		else
			level_id = 0;

		// In deploy mode defence_units is left untouched, so a previous value survives the reload.
		if (Config.mode != StageMode.MODE_DEPLOY)
			defence_units = data["defence_units"] != null ? data["defence_units"].ToString() : string.Empty;

		_name = data["name"] != null ? data["name"].ToString() : "Noname";
		race = data["race"].ToString();
		max_workers = int.Parse(data["max_workers"].ToString());
		if (data.ContainsKey("clan_id"))
			clan_id = int.Parse(data["clan_id"].ToString());
		// Goes through the attack_ended setter so a freshly loaded user starts with both attack
		// flags cleared.
		attack_ended = false;

		if (data.ContainsKey("tutorial_flag"))
			tutorial_flag = int.Parse(data["tutorial_flag"].ToString());

		// chat ban stuff
		if (data.ContainsKey("chat_ban_time") && data["chat_ban_time"] != null) {
			chat_ban_time = int.Parse(data["chat_ban_time"].ToString());
			chat_ban_reason = int.Parse(data["chat_ban_reason"].ToString());
		}

		// last_drop is only kept on the viewing player's own record; every other user gets an
		// empty string.
		if (data.ContainsKey("last_drop") && user_id == Config.viewer_id)
			last_drop = data["last_drop"] != null ? data["last_drop"].ToString() : string.Empty;
		else
			last_drop = string.Empty;

		if (data.ContainsKey("daily_gifts_time"))
			_daily_gifts_time = int.Parse(data["daily_gifts_time"].ToString());

		if (data.ContainsKey("ab_group") && data["ab_group"] != null)
			_ab_group = data["ab_group"].ToString();

		if (data.ContainsKey("count_battles") && data["count_battles"] != null)
			_count_battles = int.Parse(data["count_battles"].ToString());

		// last_payment_time is read only when register_time is present. A null payment time then
		// becomes 0, which makes is_payer false.
		if (data.ContainsKey("register_time") && data["register_time"] != null) {
			_last_payment_time = data["last_payment_time"] != null ? int.Parse(data["last_payment_time"].ToString()) : 0;
			_register_time = int.Parse(data["register_time"].ToString());
		}

		if (data.ContainsKey("last_training_time") && data["last_training_time"] != null)
			_last_training_time = int.Parse(data["last_training_time"].ToString());

		if (data.ContainsKey("role") && data["role"] != null)
			role = int.Parse(data["role"].ToString());

		if (data.ContainsKey("last_transaction_level") && data["last_transaction_level"] != null)
			_last_transaction_level = int.Parse(data["last_transaction_level"].ToString());

		// The server's last_inbox_time is stored as the new time; check_inbox compares it with the
		// time already seen.
		if (data.ContainsKey("last_inbox_time") && data["last_inbox_time"] != null)
			_new_inbox_time = int.Parse(data["last_inbox_time"].ToString());

		if (data.ContainsKey("token") && data["token"] != null)
			token = data["token"].ToString();

		if (data.ContainsKey("msg_count") && data["msg_count"] != null)
			msg_count = int.Parse(data["msg_count"].ToString());

		premium_time = int.Parse(data.get_string("premium_time", "0"));

		// Counters arrive as a JSON string rather than a nested table, and default to an empty
		// object.
		_counters = data.get_string("counters", "{}").hashtableFromJson();

		// Runs after clan_id is set, so the clan member record gets this user's premium end time.
		if (has_clan)
			ClanUser.premium_end_time = premium_time;

		if (data.ContainsKey("session_id") && data["session_id"] != null)
			_session_id = data["session_id"] as string;

		lang = LanguageManager.fix_lang(data.get_string("lang", SharedConfig.default_language));
	}

	/// <summary>
	/// Writes a subset of the loaded fields; clan, role, chat ban, tutorial, token and inbox fields
	/// are not included. Timers go out as raw absolute times, and the training time is written
	/// under the key last_training_attack.
	/// </summary>
	public Hashtable to_json_data()
	{
		Hashtable data = new Hashtable();
		data["id"] = this.id;
		data["user_id"] = this.user_id;
		data["money"] = (long)this.money;
		data["max_money"] = (long)this.max_money;
		data["gold"] = (int)this.gold;
		data["level"] = (int)this.level;
		data["hq_level"] = (int)this.hq_level;
		data["exp"] = (int)this.exp;
		data["name"] = this._name;

		data["shield_time"] = (int)this._shield_time;
		data["premium_time"] = (int)this.premium_time;
		data["disable_shield"] = this.disable_shield;
		data["bonus_time_1"] = this.bonus_time_1;
		data["bonus_time_2"] = this.bonus_time_2;
		data["bonus_time_3"] = this.bonus_time_3;
		data["props_time"] = (int)this._props_time;
		data["view_time"] = (int)this._view_time;
		data["attack_time"] = (int)this._attack_time;
		 
		data["rating"] = (int)this.rating;
		data["inventory_size"] = (int)this.inventory_size;
		data["defence_units"] = this.defence_units;
		data["max_workers"] = (int)this.max_workers;
		data["color"] = (int)this.color;
		data["race"] = this.race;
		data["last_drop"] = last_drop;
		data["last_training_attack"] = this._last_training_time;
		data["last_transaction_level"] = this._last_transaction_level;
		data["counters"] = _counters.toJson();
		data["session_id"] = _session_id;
		data["lang"] = lang;

		return data;
	}

	public int league
	{
		get {
			return league_by_rating((int)rating);
		}
	}

	public bool attacking
	{
		get {
			return attack_time > 0;
		}
	}

	Hashtable _counters;

	/// <summary>
	/// The stored value is cast, not converted, so T must match its runtime type or the cast
	/// throws. A missing name returns def.
	/// </summary>
	public T get_counter<T>(string name, T def)
	{
		if (_counters.ContainsKey(name))
			return (T)_counters[name];
		return def;
	}

	public T get_counter<T>(string name)
	{
		return get_counter(name, default(T));
	}

	/// <summary>
	/// Queues an inbox reload only when the server reports a newer time than the one last seen,
	/// then records that time, so repeated calls queue at most once per new time.
	/// </summary>
	public void check_inbox()
	{
		if (_new_inbox_time > _last_inbox_time)
			Config.request_queue.add_queued_command("load_inbox");
		_last_inbox_time = _new_inbox_time;
	}

	/// <summary>
	/// Thresholds are cumulative because exp is never reduced. With levels {100, 250, 500}, level 0
	/// and exp 300 rise to level 2 and stop, since 300 &lt; 500. Past the end of the table the
	/// threshold is 9999999.
	/// </summary>
	public void check_level_up()
	{
		while (exp >= get_exp_for_level(level))
			level += 1;
	}

	/// <summary>
	/// A bonus key missing from SharedConfig.daily_bonuses throws before the switch is reached.
	/// Only bonus_1 to bonus_3 can return true.
	/// </summary>
	public bool can_get_bonus(string bonus_key)
	{
		int interval = (int)(SharedConfig.daily_bonuses[bonus_key] as Hashtable)["interval"];
		switch(bonus_key)
		{
			case "bonus_1":
				return bonus_time_1 - Config.scene.server_time > interval;
			case "bonus_2":
				return bonus_time_2 - Config.scene.server_time > interval;
			case "bonus_3":
				return bonus_time_3 - Config.scene.server_time > interval;
			default:
				return false;
		}
	}
	/// <summary>
	/// Remember the phase seen on the previous tick, so that each transition callback fires once.
	/// </summary>
	bool _is_viewing;
	bool _is_attacking;
	/// <summary>
	/// For another user whose attack has not ended, this moves from viewing (view time running,
	/// attack not started) to attacking. When viewing runs out it calls start_attack_user_time, and
	/// when attacking runs out it calls end_attack_user. Otherwise only the main top panel is
	/// refreshed.
	/// </summary>
	public void tick()
	{
		if (user_id != Config.app_user.user_id && !attack_ended)
		{
			if (view_time <= 0 && _is_viewing)
			{
				_is_viewing = false;
				AttackManager.Instance.start_attack_user_time();
			}
			if (attack_time <= 0 && _is_attacking)
			{
				_is_attacking = false;
				Config.scene.end_attack_user();
			}

			if (view_time > 0 && attack_time <= 0)
			{
				_is_viewing = true;
			}
			if (attack_time > 0)
			{
				_is_attacking = true;
			}

			Config.gui_manager.attack_top_panel.refresh();
		}
		else
			Config.gui_manager.top_panel.refresh();
	}

	public static string rank_sprite_by_level_and_premium(int level, bool premium_active)
	{
		if (premium_active)
			return "premium_rank";
		return "human_rank_" + rank_by_level(level);
	}

	public static string rank_sprite_by_rating_and_premium(int rating, bool premium_active)
	{
		if (premium_active)
			return "premium_rank";
		// League indexes are 0-based, so league 0 maps to League_1.
		return "League_" + (league_by_rating(rating) + 1).ToString();
	}

	/// <summary>
	/// Premium counts as active while its end time is still after server_time.
	/// </summary>
	public static string rank_sprite_by_level_and_premium(int level, int premium_end_time)
	{
		return rank_sprite_by_level_and_premium(level, premium_end_time > Config.scene.server_time);
	}

	/// <summary>
	/// Returns the 1-based index of the first threshold at or above level; levels beyond every
	/// threshold get the highest rank.
	/// </summary>
	public static int rank_by_level(int level)
	{
		for(int i= 0; i < SharedConfig.rangs.Length; i++)
		{
			if (SharedConfig.rangs[i] >= level)
				return i + 1;
		}
		return SharedConfig.rangs.Length;
	}

	public int rank
	{
		get {
			return rank_by_level(level);
		}
	}

	public string rank_sprite
	{
		get {
			return rank_sprite_by_level_and_premium(level, premium_time);
		}
	}

	public static string rank_title_by_level(int level)
	{
		return LanguageManager.get_key("rang_" + rank_by_level(level) + "_human");
	}

	public string rank_title
	{
		get {
			return LanguageManager.get_key("rang_" + rank + "_human");
		}
	}

	/// <summary>
	/// Only checks whether the current level's threshold is reached, not how many levels the exp
	/// would add.
	/// </summary>
	public static bool got_level_up(int added_exp)
	{
		if (Config.app_user.exp + added_exp >= get_exp_for_level(Config.app_user.level))
			return true;
		return false;
	}

	/// <summary>
	/// Out-of-range levels, including -1, return 9999999 instead of throwing.
	/// </summary>
	public static int get_exp_for_level(int level)
	{
		int[] levels = SharedConfig.levels;
		if (levels.Length > level && level >= 0)
			return levels[(int)level];
		else
			return 9999999;
	}

	/// <summary>
	/// Gives the percent of the current level's exp span already earned. With thresholds of 100 for
	/// the previous level and 250 for this one, and exp 190, 60 still needed over a span of 150
	/// gives 100 - 40 = 60.
	/// </summary>
	public static float get_exp_percentage()
	{
		float total_diff = get_exp_for_level(Config.app_user.level) - get_exp_for_level(Config.app_user.level - 1);
		return (100f - (get_needed_xp() / total_diff) * 100f);
	}

	public static int get_needed_xp()
	{
		return get_exp_for_level(Config.app_user.level) - (int)Config.app_user.exp;
	}

	/// <summary>
	/// Entry 0 of leagues_ratings is never compared. The result is the index of the last threshold
	/// at or below rating, or 0 below entry 1. With {0, 1000, 2000}, rating 1500 gives 1, 2500
	/// gives 2 and 500 gives 0.
	/// </summary>
	public static int league_by_rating(int rating)
	{
		int i = 1;
		for(; i < SharedConfig.leagues_ratings.Length; i++)
		{
			if (rating < SharedConfig.leagues_ratings[i])
				break;
		}
		return i - 1;
	}

	public int used_workers {
		set {
			_used_workers = value;
		}
		get {
			return _used_workers;
		}
	}

	/// <summary>
	/// Compares against WorkerManager's count of busy workers, not against used_workers.
	/// </summary>
	public bool is_worker_awailable 
	{
		get {
			return max_workers > WorkerManager.InWorkCount;
		}
	}

	/// <summary>
	/// A positive level_id marks a PvE level; from_json_data sets 0 when the key is absent.
	/// </summary>
	public bool is_pve_user
	{
		get {
			return level_id > 0;
		}
	}

	/// <summary>
	/// True for any user_id that contains bot_ anywhere in it.
	/// </summary>
	public bool is_fake_user
	{
		get {
			return user_id.Contains("bot_");
		}
	}

	/// <summary>
	/// True only while more than twice the configured player view time remains.
	/// </summary>
	public bool is_view_user
	{
		get {
			return !is_pve_user && view_time > SharedConfig.player_view_time * 2;
		}
	}

	public int pve_id
	{
		get {
			return level_id;
		}
	}

	public bool is_chat_banned {
		get {
			return chat_ban_time > Config.scene.server_time;
		}
	}

	public int daily_gifts_time {
		get {
			return _daily_gifts_time;
		}
	}

	public string ab_group {
		get {
			return _ab_group;
		}
	}

	public int pvp_battles_number
	{
		get {
			return _count_battles;
		}
		set {
			_count_battles = value;
		}
	}

	public int last_payment_time {
		get {
			return _last_payment_time;
		}
	}

	public int register_time {
		get {
			return _register_time;
		}
	}

	public int last_training_time {
		get {
			return _last_training_time;
		}
		set {
			_last_training_time = value;
		}
	}

	public bool has_free_training {
		get {
			// Compares day numbers (seconds / 86400): a training at 86399 and a server_time of
			// 86400 fall on different days, so a free training is available again.
			return _last_training_time / 86400 < Config.scene.server_time / 86400;
		}
	}

	public int last_transaction_level {
		get {
			return _last_transaction_level;
		}
		set {
			_last_transaction_level = value;
		}
	}

	public bool is_tester {
		get {
			return ((role & ROLE_TESTER) > 0);
		}
	}

	public bool can_change_name {
		get {
			return ((tutorial_flag & SharedConfig.change_name_flag) == 0);
		}
	}

	public string name
	{
		get {
			return _name;
		}
	}
	
	public string display_name
	{
		get {
			return PremiumAccountManager.Instance.set_premium_name(this, _name);
		}
	}

	public bool premium_active
	{
		get {
			return premium_time > Config.scene.server_time;
		}
	}

	/// <summary>
	/// Works only for the player's own user. The first call, while old_rating is 0, just records
	/// the baseline. Later calls compare the league of the stored rating with the current league,
	/// update the baseline, and open the leagues dialog with the old league when the two differ.
	/// </summary>
	public bool check_league_changes()
	{
		if (!Config.is_player_user())
			return false;
		
		if (old_rating == 0) {
			old_rating = Config.app_user.rating;
			return false;
		}
		int old_league = league_by_rating(old_rating);
		old_rating = Config.app_user.rating;
		if (old_league != Config.app_user.league) {
			var param = new Hashtable();
			param.Add("open_leagues", true);
			param.Add("old_league", old_league);
			RatingDialog.show_dialog(param);
			return true;
		}
		return false;
	}
	
	string _session_id = "first";

	/// <summary>
	/// Reads Config.app_user, not this instance, so on any User it reports the app user's payment
	/// state.
	/// </summary>
	public bool is_payer
	{
		get {
			return	Config.app_user.last_payment_time > 0;
		}
	}
}

/// <summary>
/// One inbox message; sender details are filled in only when the server sends them.
/// </summary>
public class UserInbox
{
	public int id;
	public string sender_id;
	public string sender_name;
	public int sender_level;
	public int sender_clan_id;
	public string sender_clan_name;
	public int sender_clan_icon;
	public int type;
	public int time;
	public bool is_new;
	public string data;
	public string text;

	/// <summary>
	/// Sender id 0 gets a localized admin name. Without a name key, the id doubles as the name,
	/// with level 1 and no clan. Clan name and icon are read only for a positive clan id with a
	/// non-null clan_name.
	/// </summary>
	public void from_json_data(Hashtable json)
	{
		id = int.Parse(json["id"].ToString());
		sender_id = json["sender_id"].ToString();
		type = int.Parse(json["type"].ToString());
		time = int.Parse(json["time"].ToString());
		is_new = int.Parse(json["new"].ToString()) == 1;
		data = json["data"].ToString();
		text = json["text"].ToString();
		if (sender_id == "0")
		{
			sender_name = LanguageManager.get_key("inbox_admin_name");
		}
		else if (json.ContainsKey("name"))
		{
			sender_name = json["name"].ToString();
			sender_level = int.Parse(json["level"].ToString());
			sender_clan_id = int.Parse(json["clan_id"].ToString());
			if (sender_clan_id > 0 && json["clan_name"] != null)
			{
				sender_clan_name = json["clan_name"].ToString();
				sender_clan_icon = int.Parse(json["clan_icon"].ToString());
			}
		}
		else
		{
			sender_name = sender_id.ToString();
			sender_level = 1;
			sender_clan_id = 0;
		}
	}

	/// <summary>
	/// Sender name, level and clan are not written back.
	/// </summary>
	public Hashtable to_json_data()
	{
		Hashtable json = new Hashtable();
		json["id"] = id;
		json["sender_id"] = sender_id;
		json["type"] = type;
		json["time"] = time;
		json["new"] = is_new ? 1 : 0;
		json["data"] = data;
		json["text"] = text;
		return json;
	}
}
