/*
 * Fans each game event out to a fixed list of analytics services. init_statistics builds the list
 * once and calls Init on every service each time it runs. each forwards a call only to services
 * whose inited flag is set, and before init_statistics every call does nothing. Most methods
 * forward one to one; track_items turns a drop table into item events, and ga reaches only the
 * GAService.
 */
using System.Collections;
using System.Collections.Generic;
using Statistics;

/// <summary>
/// Hands each game event to the analytics services (Statistics/). A service that is disabled for
/// this user is never inited and gets no events.
/// </summary>
public class StatisticsManager
{
	/// <summary>
	/// Null until init_statistics runs. is_inited shows only that the list exists, not that any
	/// service is inited.
	/// </summary>
	private static List<StatisticalService> _services;

	public static bool is_inited
	{
		get { return _services != null; }
	}

	public static void init_statistics()
	{
		if (_services == null)
		{
			// Events reach the services in this list order.
			_services = new List<StatisticalService> { new GAService(), new DeltaDNAService(), new AppsFlyerService(), new DORDAVIOService() };
		}
		// Init runs on every call to init_statistics, including repeated calls on the same
		// instances.
		foreach (StatisticalService s in _services)
		{
			s.Init();
		}
	}

	private static void each(System.Action<StatisticalService> action)
	{
		if (_services == null) return;
		foreach (StatisticalService s in _services)
		{
			// The flag is checked per event, so a service that becomes inited later receives
			// events from then on.
			if (s.inited) action(s);
		}
	}

	// Events only GameAnalytics has a place for.
	private static void ga(System.Action<GAService> action)
	{
		// Still goes through each, so the GAService gets events only while it is inited.
		each(s => { if (s is GAService) action(s as GAService); });
	}

	private static void track_items(Hashtable drop, string source)
	{
		foreach (DictionaryEntry e in drop)
		{
			// The keys are class names, and a name with no matching Baseclass is skipped. For
			// example, {"relic_a": "3"} from a battle gives track_item_collected(bc, 3, "Battle").
			Baseclass bc = ObjectBase.class_baseclass_from_name(e.Key.ToString());
			// The count is parsed inside the lambda, once per inited service, so a non-integer
			// value throws only when some service is inited.
			if (bc != null) each(s => s.track_item_collected(bc, int.Parse(e.Value.ToString()), source));
		}
	}

	public static void launch() { each(s => s.on_launch()); }
	public static void reset() { each(s => s.reset()); }
	public static void update_ab_version() { each(s => s.update_ab()); }
	public static void update_session_id(string id) { each(s => s.session_id = id); }
	public static void update_user_id(string id) { each(s => s.update_user_id(id)); }
	public static void add_statistics_debug_info(Hashtable data) { each(s => s.add_debug_info(data)); }

	public static void track_app_start(bool install) { each(s => s.track_app_start(install)); }
	public static void track_action_showed(Hashtable data) { each(s => s.track_action_showed(data)); }
	public static void track_action_used(Hashtable data) { each(s => s.track_action_used(data)); }
	public static void track_create_hero(Baseclass hero) { each(s => s.track_create_hero(hero)); }
	public static void track_start_building(string name) { each(s => s.track_start_building(name)); }
	public static void track_finish_building(string name, int rating) { each(s => s.track_finish_building(name, rating)); }
	public static void track_gift_send(string gift) { each(s => s.track_gift_send(gift)); }
	public static void track_hero_level_up(HeroItem hero) { each(s => s.track_hero_level_up(hero)); }
	public static void track_hero_power_up(HeroItem hero, bool forced, bool success) { each(s => s.track_hero_power_up(hero, forced, success)); }
	public static void track_in_game_at_minute(int minute) { each(s => s.track_in_game_at_minute(minute)); }
	public static void track_time_event(string name, int minute, int value = 1) { each(s => s.track_time_event(name, minute, value)); }
	public static void track_inventory_action(string action) { each(s => s.track_inventory_action(action)); }
	public static void track_level_up(int level) { each(s => s.track_level_up(level)); }
	/// <summary>
	/// The service method is named track_notification_switched.
	/// </summary>
	public static void track_notifications_switched(bool on) { each(s => s.track_notification_switched(on)); }
	public static void track_payment(string key, string item_id, float real, int virt) { each(s => s.track_payment(key, item_id, real, virt)); }
	public static void track_produced_unit(Baseclass unit) { each(s => s.track_produced_unit(unit)); }
	public static void track_start_pve(int level) { each(s => s.track_start_pve(level)); }
	public static void track_pve_end(int level) { each(s => s.track_pve_end(level)); }
	public static void track_quest_started(QuestBase quest) { each(s => s.track_quest_started(quest)); }
	public static void track_quest_completed(QuestBase quest) { each(s => s.track_quest_completed(quest)); }
	public static void track_social_connect(string network) { each(s => s.track_social_connect(network)); }
	public static void track_spice_income(string source, string type, float value) { each(s => s.track_spice_income(source, type, value)); }
	public static void track_training_attack(int gold) { each(s => s.track_training_attack(gold)); }
	public static void track_tutorial_step(string step) { each(s => s.track_tutorial_step(step)); }
	public static void track_tutorial_step_detailed(string step) { each(s => s.track_tutorial_step_detailed(step)); }
	public static void track_tutorial_finished(int seconds) { each(s => s.track_tutorial_finished(seconds)); }
	public static void track_use_gold(string action, string target, int gold) { each(s => s.track_use_gold(action, target, gold)); }
	public static void track_use_item(Baseclass item, int count) { each(s => s.track_use_item(item, count)); }
	public static void track_user_pvp_battle() { each(s => s.track_user_pvp_battle()); }
	public static void track_user_soc_info() { each(s => s.track_soc_user_info()); }

	public static void track_user_selected_skill(Baseclass unit, int index)
	{
		// Computed once before the fan-out, even when no service is inited.
		int available = UpgradesManager.get_unit_opened_skills_number(unit);
		each(s => s.track_user_selected_skill(unit, index, available));
	}

	/// <summary>
	/// Shop purchases reuse the item-collected event with the source "Shop".
	/// </summary>
	public static void track_item_bought(Baseclass item, int count) { each(s => s.track_item_collected(item, count, "Shop")); }
	public static void track_relics_droped_in_battle(Hashtable drop) { track_items(drop, "Battle"); }
	/// <summary>
	/// The source becomes "Booster:" followed by the booster's item_name.
	/// </summary>
	public static void track_relics_droped_from_booster(Hashtable drop, Baseclass booster) { track_items(drop, "Booster:" + booster.item_name); }

	/// <summary>
	/// The message becomes the event name under "Error".
	/// </summary>
	public static void track_error(string message, string stack) { ga(g => g.custom_event(message, "Error")); }
	public static void track_loading_time(float seconds) { ga(g => g.custom_event("Loading Time", "Session", seconds)); }
	public static void on_open_payment_window() { ga(g => g.custom_event("Open", "Payment Window")); }
	public static void track_video_ads(int count, string provider) { ga(g => g.custom_event(provider, "Video Ads", count)); }

	public static string get_video_ad_provider_name(VideoAdProvider provider)
	{
		// Gives the enum member's name.
		return provider.ToString();
	}
}
