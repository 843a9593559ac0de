using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the tutorial: the first-run chain (started by "start_tutorial" in the first response) and
/// single tasks started by the game (a hero's first deploy, a quest's start event, the third PvE
/// level's start event), those with a tutorial_flag bit only while it is clear.
/// </summary>
public class TutorialManager
{
	// Minutes after the tutorial during which time events are tracked.
	private const int AFTER_TUTORIAL_MINUTES = 60;

	public static bool tutorial_active;
	public static bool first_tutorial_started;
	public static bool single_task_active;
	public static bool sound_played;
	public static bool use_boost;
	public static event System.Action on_tutorial_ended;

	private static List<TutorialTask> _chain = new List<TutorialTask>();
	private static TutorialTask _task;
	private static TutorialTask _single;
	private static float _start_time;
	private static float _end_time = -1f;

	public static TutorialTask current_task
	{
		get { return _task != null ? _task : _single; }
	}

	public static bool is_first_war_task
	{
		get { return _task is WarTask1; }
	}

	// Units of the scripted first battle get all their skills.
	public static bool ForceAddSkills
	{
		get { return is_first_war_task; }
	}

	public static bool is_after_tutorial_time
	{
		get { return _end_time >= 0f && after_tutorial_minute <= AFTER_TUTORIAL_MINUTES; }
	}

	public static int after_tutorial_minute
	{
		get { return (int)((Time.realtimeSinceStartup - _end_time) / 60f) + 1; }
	}

	public static void reset()
	{
		_chain.Clear();
		_task = null;
		_single = null;
		tutorial_active = false;
		single_task_active = false;
		sound_played = false;
		use_boost = false;
	}

	public static void start_tutorial()
	{
		tutorial_active = true;
		first_tutorial_started = true;
		_start_time = Time.realtimeSinceStartup;
		// In the order of the steps the tasks track: WarTask1 4-6, Task1 7-11, Task2 12-14, Task3 16-19,
		// Task4 20-25, Task5 26-33 (its tutorial_complite ends the first run).
		_chain = new List<TutorialTask> { new WarTask1(), new Task1(), new Task2(), new Task3(), new Task4(), new Task5() };
		start_next();
	}

	private static void start_next()
	{
		hide_hightlight();
		TutorialArraowManager.hide_arrow();
		if (_chain.Count == 0)
		{
			end_tutorial();
			return;
		}
		_task = _chain[0];
		_chain.RemoveAt(0);
		_task.prepare();
		_task.start();
	}

	public static void task_complete(TutorialTask task)
	{
		if (task.Equals(_task)) start_next();
	}

	private static void end_tutorial()
	{
		_task = null;
		tutorial_active = false;
		Config.field.unlock_cam();
		Config.field.unlock_field();
		// Task5 leaves the attack button on its tutorial map, Task3 the battle's end button hidden
		Config.gui_manager.bottom_right_panel.setup_button(Config.gui_manager.bottom_right_panel.btn_attack, "on_attack");
		Config.gui_manager.attack_units_panel.end_battle_btn.gameObject.SetActive(true);
		// WarTask1 hides the screen panel (on desktop its buttons) and the log, tournament and daily quests buttons
		if (Config.is_mobile) Config.gui_manager.screen_panel.gameObject.SetActive(true);
		else toggle_screen_panel(true);
		Config.gui_manager.bottom_right_panel.btn_log.gameObject.SetActive(true);
		Config.gui_manager.bottom_right_panel.btn_tournament.gameObject.SetActive(true);
		Config.gui_manager.bottom_right_panel.label_tournament.gameObject.SetActive(true);
		Config.gui_manager.bottom_right_panel.btn_daily_quests.show();
		// Task1 hides the tops, achievements and inventory buttons (Task5 shows the achievements', not after a skip),
		// Task1, Task4 and Task5 take the shop button, Task4 the worker, shield and premium buttons: back as their panels set them up
		Config.gui_manager.player_panel.btn_tops.gameObject.SetActive(true);
		Config.gui_manager.shop_panel.btn_achievments.gameObject.SetActive(true);
		Config.gui_manager.shop_panel.btn_inventory.gameObject.SetActive(true);
		Config.gui_manager.shop_panel.label_inventory.gameObject.SetActive(true);
		Config.gui_manager.shop_panel.setup_button(Config.gui_manager.shop_panel.btn_shop, "on_shop");
		Config.gui_manager.shop_panel.btn_shop.enabled = true;
		TopPanel top_panel = Config.gui_manager.top_panel;
		top_panel.setup_button(top_panel.buy_worker, "show_buy_worker");
		top_panel.buy_worker.enabled = top_panel.buy_shield.enabled = top_panel.buy_premium.enabled = true;
		Config.gui_manager.refresh_mode();
		StatisticsManager.track_tutorial_finished((int)(Time.realtimeSinceStartup - _start_time));
		_end_time = Time.realtimeSinceStartup;
		Config.scene.StartCoroutine(Config.scene.track_user_in_game());
		if (on_tutorial_ended != null) on_tutorial_ended();
	}

	/// <summary>
	/// Skips what is left of the tutorial (dev button).
	/// </summary>
	public static void end_all_tasks()
	{
		_chain.Clear();
		_single = null;
		single_task_active = false;
		hide_hightlight();
		TutorialArraowManager.hide_arrow();
		Config.gui_manager.close_all_dialogs();
		if (tutorial_active) end_tutorial();
	}

	public static void start_single_task(TutorialTask task)
	{
		if (_single != null) return;
		_single = task;
		single_task_active = true;
		tutorial_active = true;
		task.prepare();
		task.start();
	}

	public static void end_single_task(TutorialTask task)
	{
		if (!task.Equals(_single)) return;
		_single = null;
		single_task_active = false;
		hide_hightlight();
		TutorialArraowManager.hide_arrow();
		if (_task != null) return;
		tutorial_active = false;
		Config.gui_manager.refresh_mode();
		if (on_tutorial_ended != null) on_tutorial_ended();
	}

	public static void AddTutorialEventListeners()
	{
		Config.scene.global_dispatcher.removeEventListener(Events.HERO_DEPLOYED, on_hero_deployed);
		Config.scene.global_dispatcher.addEventListener(Events.HERO_DEPLOYED, on_hero_deployed);
		// A quest's _on_start_event starts the task that walks the player through it.
		string[] quest_events = { QuestEvent.SHOCKERS_PRODUCE_TUTORIAL, QuestEvent.PVE3_TUTORIAL, QuestEvent.TUTORIAL_PVP_TASK, QuestEvent.TUTORIAL_CAMP_UPGRADE };
		foreach (string quest_event in quest_events)
		{
			QuestManager.events.removeEventListener(quest_event, on_quest_event);
			QuestManager.events.addEventListener(quest_event, on_quest_event);
		}
		// The third PvE level's own start event (after its scenario) shows its turret once.
		PveManager.events.removeEventListener(QuestEvent.PVE3_TUTORIAL, on_pve3_started);
		PveManager.events.addEventListener(QuestEvent.PVE3_TUTORIAL, on_pve3_started);
	}

	private static void on_quest_event(SimpleEvent e)
	{
		// The quests' tasks walk a player who has not finished the tutorial; one who has (tutorial_finish) knows them.
		if ((Config.app_user.tutorial_flag & SharedConfig.tutorial_finish) != 0) return;
		TutorialTask task = null;
		switch (e.type)
		{
			case QuestEvent.SHOCKERS_PRODUCE_TUTORIAL: task = new Task6(); break;
			case QuestEvent.PVE3_TUTORIAL: task = new Task7(); break;
			case QuestEvent.TUTORIAL_PVP_TASK: task = new PVPTask(); break;
			case QuestEvent.TUTORIAL_CAMP_UPGRADE: task = new UpgradeCampTask(); break;
		}
		// The event comes while the quest's accept is processed; the quest reaches the quest panel
		// with that answer, so the task starts a frame later.
		Config.scene.StartCoroutine(start_single_task_later(task));
	}

	private static IEnumerator start_single_task_later(TutorialTask task)
	{
		yield return null;
		// not over the first-run chain (a new player's quests start at its login too)
		if (_task == null) start_single_task(task);
	}

	private static void on_pve3_started(SimpleEvent e)
	{
		if ((Config.app_user.tutorial_flag & SharedConfig.tutorial_pve3_flag) == 0)
		{
			start_single_task(new PVE3StartTask());
		}
	}

	private static void on_hero_deployed(SimpleEvent e)
	{
		if ((Config.app_user.tutorial_flag & SharedConfig.tutorial_hero_control_flag) == 0 && !tutorial_active)
		{
			start_single_task(new HeroControlTutorial());
		}
	}

	public static void highlight_object(GameObject target, Rect size)
	{
		Config.gui_manager.overlay_panel.highlight_object(target, size);
	}

	public static void highlight_object(Component target, Rect size)
	{
		highlight_object(target.gameObject, size);
	}

	public static void hide_hightlight()
	{
		if (Config.gui_manager.overlay_panel.gameObject.activeSelf) Config.gui_manager.overlay_panel.hide_hightlight();
	}

	public static void toggle_home_gui(bool show)
	{
		GuiManager gui = Config.gui_manager;
		gui.player_panel.gameObject.SetActive(show);
		gui.top_panel.gameObject.SetActive(show);
		gui.shop_panel.gameObject.SetActive(show);
		gui.quest_panel.gameObject.SetActive(show);
		gui.chat_panel.gameObject.SetActive(show);
		gui.bottom_right_panel.gameObject.SetActive(show);
	}

	public static void toggle_battle_gui(bool show)
	{
		GuiManager gui = Config.gui_manager;
		gui.attack_rb_panel.gameObject.SetActive(show);
		gui.attack_units_panel.gameObject.SetActive(show);
		gui.attack_top_panel.gameObject.SetActive(show);
		gui.attack_player_panel.gameObject.SetActive(show);
	}

	/// <summary>
	/// The screen panel's buttons except the fullscreen one.
	/// </summary>
	public static void toggle_screen_panel(bool show)
	{
		ScreenPanel panel = Config.gui_manager.screen_panel;
		panel.sound_toggle.gameObject.SetActive(show);
		panel.music_toggle.gameObject.SetActive(show);
		panel.zoom_in.gameObject.SetActive(show);
		panel.zoom_out.gameObject.SetActive(show);
		panel.settings.gameObject.SetActive(show);
	}

	public static void show_fullscreen_button(bool show)
	{
		Config.gui_manager.screen_panel.fullscreen_btn.gameObject.SetActive(show);
	}
}
