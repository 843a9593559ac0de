using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The program started with the server stand-in's tester setting: the new player is a tester (Config.is_dev).
// (the setting is set before the fixture's start, in the static constructor, and cleared when it ends)
public class TesterFixture : GameFixture, IDisposable
{
	static TesterFixture()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_TESTER", "1");
	}

	public new void Dispose()
	{
		base.Dispose();
		Environment.SetEnvironmentVariable("GAME_SERVER_TESTER", null);
	}
}

[CollectionDefinition("dev")]
public class DevCollection : ICollectionFixture<TesterFixture> { }

// Developer and editor jobs: the dev dialog and its cheats, the console, the error report, the level editor.
[Collection("dev")]
public class DevTests
{
	const string DEV = "GUI/dialog_container/DevDialog(Clone)/";
	readonly TesterFixture game;

	public DevTests(TesterFixture game)
	{
		this.game = game;
	}

	static bool shown(string text)
	{
		return TextScreen.render().Contains(text);
	}

	// the home base is up: loaded, no dialog, the load screen closed
	static void at_home()
	{
		// a login's load screen opens half a second after its base (Scene.after_load_field)
		Host.run_for(1);
		Config.gui_manager.close_all_dialogs();
		Assert.True(Host.run_until(() => Host.home_base_loaded && !Host.dialog_shown && !Config.scene.load_screen.gameObject.activeSelf, 20), TextScreen.render());
	}

	static void open_dev_dialog()
	{
		// a dialog the login opens by itself (the battles while away) may come just after: then once more
		at_home();
		for (var i = 0; i < 3 && !shown("SettingsDialogMobile(Clone)/m_b_dev"); i++)
		{
			at_home();
			Host.click("GUI/screen_panel/settings");
			Host.run_until(() => shown("SettingsDialogMobile(Clone)/m_b_dev"), 3);
		}
		Host.run_for(0.5f);
		Assert.True(Host.click("GUI/dialog_container/SettingsDialogMobile(Clone)/m_b_dev"), TextScreen.render());
		Host.run_for(0.5f);
	}

	[Fact]
	public void a_tester_sees_the_dev_and_editor_buttons()
	{
		Assert.True(Config.is_dev);
		at_home();
		Host.click("GUI/screen_panel/settings");
		Host.run_for(0.5f);
		Assert.Contains("SettingsDialogMobile(Clone)/m_b_dev", TextScreen.render());
		Assert.Contains("SettingsDialogMobile(Clone)/m_b_editor", TextScreen.render());
	}

	[Fact]
	public void level_up_raises_the_players_level()
	{
		var level = (int)Config.app_user.level;
		open_dev_dialog();
		Host.click(DEV + "btn_lvlup");
		Assert.True(Host.run_until(() => shown("GUI/player_panel/level: " + (level + 1)), 5), TextScreen.render());
		Assert.Contains("LevelupDialog(Clone)/level_label: " + (level + 1), TextScreen.render());
		// the experience the new level starts at
		Assert.True(Config.app_user.exp >= User.get_exp_for_level(level), Config.app_user.exp.ToString());
		Assert.DoesNotContain("GUI/player_panel/exp: -", TextScreen.render());
	}

	[Fact]
	public void add_gold_adds_the_packs_gold()
	{
		var gold = (int)Config.app_user.gold;
		open_dev_dialog();
		Host.click(DEV + "btn_add_gold");
		Assert.True(Host.run_until(() => (int)Config.app_user.gold == gold + 1000, 5));
		Assert.True(Host.run_until(() => shown("GUI/resources_panel/resource2: " + StringHelper.format_cost(gold + 1000, " ")), 5), TextScreen.render());
		// the server keeps it: a later answer with the user (a new login) has it too
		var logins = game.server.log.Count(c => c == "login");
		Config.scene.relogin();
		Assert.True(Host.run_until(() => Host.home_base_loaded && game.server.log.Count(c => c == "login") > logins, 20), TextScreen.render());
		Assert.Equal(gold + 1000, (int)Config.app_user.gold);
	}

	[Fact]
	public void the_console_shows_the_last_log_lines()
	{
		open_dev_dialog();
		Host.click(DEV + "btn_console");
		Host.run_for(0.5f);
		Assert.Contains("ConsoleDialog(Clone)/text: ", TextScreen.render());
		Assert.Contains("[WWW] Executing " + Config.request_queue.server_url + "/?cmd=login", TextScreen.render());
	}

	[Fact]
	public void make_error_opens_the_error_dialog_and_its_refresh_logs_in_again()
	{
		open_dev_dialog();
		var logins = game.server.log.Count(c => c == "login");
		Host.click(DEV + "btn_make_error");
		Assert.True(Host.run_until(() => shown("ErrorDialog(Clone)/title: error_title"), 3), TextScreen.render());
		Assert.True(Host.run_until(() => game.server.log.Contains("log_client_error"), 3));
		Host.click("GUI/dialog_container/ErrorDialog(Clone)/refresh_btn");
		Assert.True(Host.run_until(() => game.server.log.Count(c => c == "login") > logins && Host.home_base_loaded, 20), TextScreen.render());
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void unlock_pve_completes_every_pve_level_on_the_map()
	{
		open_dev_dialog();
		Host.click(DEV + "btn_unlock_pve");
		Assert.True(Host.run_until(() => game.server.log.Contains("cheat_action") && PveManager.pve_by_id(5).completed, 5));
		Assert.True(Enumerable.Range(1, 5).All(id => PveManager.pve_by_id(id).completed && PveManager.pve_by_id(id).stars == 3));
		// the attack map (what RightBottomPanel.on_attack opens once the player has the units for it)
		at_home();
		GenericBaseDialog<AttackDialog>.show_dialog(null);
		Assert.True(Host.run_until(() => shown("AttackDialog(Clone)/stars_value: 15/15"), 5), TextScreen.render());
		Config.gui_manager.close_all_dialogs();
	}

	[Fact]
	public void fix_google_iab_asks_the_store_for_the_goods_again()
	{
		open_dev_dialog();
		var log = "";
		var old = Console.Out;
		var writer = new System.IO.StringWriter();
		Console.SetOut(writer);
		try { Host.click(DEV + "btn_fix_google_iab"); Host.run_for(0.5f); } finally { Console.SetOut(old); }
		log = writer.ToString();
		Assert.Contains("GoogleIAB: queryInventory ", log);
		Assert.Contains("gold_6", log);
	}

	[Fact]
	public void the_building_info_dev_buttons_set_a_buildings_level()
	{
		at_home();
		var extractor = Config.field._id_to_object.Values.OfType<ExtractorBase>().First(e => !e.is_busy && e.base_class.race == "human");
		var id = extractor.id;
		// a tap on an extractor that has stock picks it first; the next opens its menu
		for (var i = 0; i < 3 && !shown("ObjectMenu(Clone)/info_btn"); i++)
		{
			Host.tap_cell(extractor.x + 1, extractor.y + 1);
			Host.run_for(0.5f);
		}
		Host.click("GUI/object_menu_container/ObjectMenu(Clone)/info_btn");
		Host.run_for(0.5f);
		Assert.Contains("BuildingInfoDialog(Clone)/dev_button_grid/3/text: 3", TextScreen.render());
		Host.click("GUI/dialog_container/BuildingInfoDialog(Clone)/dev_button_grid/3");
		Assert.True(Host.run_until(() => Config.field._id_to_object[id].base_class.item_name == "HumanExtractorLevel3", 5), TextScreen.render());
		// the server's base keeps it (cheat_action goes in the flush)
		Assert.True(Host.run_until(() => game.server.log.Count(c => c == "flush") > 0, 8));
		Host.run_for(6);
		Config.scene.relogin();
		Assert.True(Host.run_until(() => Host.home_base_loaded && Config.field._id_to_object.ContainsKey(id) && Config.field._id_to_object[id].base_class.item_name == "HumanExtractorLevel3", 20), TextScreen.render());
	}

	// AttackDialog's on_attack_by_id (a tester's id field and button on the attack map): attack_user with the typed id
	[Fact]
	public void attack_by_id_previews_that_players_base()
	{
		at_home();
		Host.click("GUI/bottom_right_panel/btn_attack");
		Assert.True(Host.run_until(() => shown("AttackDialog(Clone)/attack_by_id"), 5), TextScreen.render());
		Host.run_for(0.5f);
		Assert.True(Host.type("GUI/dialog_container/AttackDialog(Clone)/attack_id", "102"), TextScreen.render());
		Host.click("GUI/dialog_container/AttackDialog(Clone)/attack_by_id");
		Assert.True(Host.run_until(() => game.server.log.Contains("attack_user") && Config.mode == StageMode.MODE_PVP_PREVIEW
			&& Config.current_user.user_id == "102" && Host.home_base_loaded, 10), TextScreen.render());
		Assert.True(Host.run_until(() => shown("GUI/attack_player_panel/player_name: Vesna"), 5), TextScreen.render());
		Config.scene.return_home();
		Assert.True(Host.run_until(() => Config.mode == StageMode.MODE_BUILDER && Host.home_base_loaded, 20), TextScreen.render());
	}

	// DailyQuestDescriptionPanel's cheats (a player registered two days ago has the daily quests)
	[Fact]
	public void the_daily_quest_cheats_change_skip_and_complete_the_quest()
	{
		const string PANEL = "GUI/dialog_container/DailyQuestsDialog(Clone)/description_panel/";
		Action daily_quests = () =>
		{
			Environment.SetEnvironmentVariable("GAME_SERVER_PLAYER_DAYS", "2");
			// a new day's chain: the daily quests the server keeps are dropped (once it has the client's last commands)
			Config.request_queue.flush(true);
			Assert.True(Host.run_until(() => Config.request_queue.get_command_count("flush") == 0, 5));
			foreach (var kept in game.server.account_of(Config.app_user.user_id).quests.Where(q => q["db_id"] != null).ToList()) kept.Remove();
			try
			{
				Config.scene.relogin();
				Assert.True(Host.run_until(() => Host.home_base_loaded && QuestManager.is_daily_quests_active, 20), TextScreen.render());
			}
			finally { Environment.SetEnvironmentVariable("GAME_SERVER_PLAYER_DAYS", null); }
			// the login's answer through (DailyQuestsSubManager starts the chain's quest), the HUD's button opens the dialog
			Host.run_for(3);
			Config.gui_manager.close_all_dialogs();
			Host.click("GUI/bottom_right_panel/btn_daily_quests/button");
			Host.run_for(0.5f);
			Assert.Contains(PANEL + "completed_counter_label: 0/1", TextScreen.render());
		};
		daily_quests();
		Assert.Contains(PANEL + "skip", TextScreen.render());
		// on_change: replace_quest with the quest chosen in the list (its group's: Victory) starts a new one
		var quest = QuestManager.active_daily_quest;
		Host.click(PANEL + "cheats/change");
		Assert.True(Host.run_until(() => QuestManager.active_daily_quest != quest, 5), TextScreen.render());
		Assert.True(((DailyQuestBase)QuestManager.active_daily_quest).db_id < ((DailyQuestBase)quest).db_id);
		// on_skip: quest_skip marks it done
		Host.click(PANEL + "skip");
		Assert.True(Host.run_until(() => shown(PANEL + "completed_counter_label: 1/1"), 3), TextScreen.render());
		Assert.True(QuestManager.active_daily_quest.complited);
		// on_complete (a fresh quest): the forced quest_complete
		daily_quests();
		Host.click(PANEL + "cheats/complete");
		Assert.True(Host.run_until(() => shown(PANEL + "completed_counter_label: 1/1") && shown("btn_daily_quests/progress: 100%"), 3), TextScreen.render());
		Config.gui_manager.close_all_dialogs();
	}

	// HeroInfoDialog's dev button (a hero not ready for its next level): lvlup_hero fills the hero's experience
	[Fact]
	public void the_hero_dev_button_makes_the_hero_ready_for_its_next_level()
	{
		at_home();
		var altar = Config.field._id_to_object.Values.First(o => o is HumanAltar);
		for (var i = 0; i < 3 && !shown("ObjectMenu(Clone)/train_hero_btn"); i++)
		{
			Host.tap_cell(altar.x + 1, altar.y + 1);
			Host.run_for(0.5f);
		}
		Host.click("GUI/object_menu_container/ObjectMenu(Clone)/train_hero_btn");
		Host.run_for(0.5f);
		Host.click("GUI/dialog_container/HeroDialog(Clone)/view/HeroDialogItem(Clone)#2/info_button");
		Host.run_for(1);
		// a hero ready for its level takes it first (its upgrade's cost); then the dev button shows
		if (!shown("HeroInfoDialog(Clone)/buy_btn/text: Levelup"))
		{
			Host.click("GUI/dialog_container/HeroInfoDialog(Clone)/buy_btn");
			Assert.True(Host.run_until(() => shown("HeroInfoDialog(Clone)/buy_btn/text: Levelup"), 5), TextScreen.render());
		}
		var hero = HeroesManager.user_heroes().First();
		var level = hero.Level;
		Host.click("GUI/dialog_container/HeroInfoDialog(Clone)/buy_btn");
		Assert.True(Host.run_until(() => shown("HeroInfoDialog(Clone)/title: Hero Rex: level " + (level + 1)), 5), TextScreen.render());
		Assert.Equal(hero.get_exp_for_level(level), hero.Exp);
		Config.gui_manager.close_all_dialogs();
	}

	[Fact]
	public void reset_account_starts_a_new_players_base()
	{
		var user_id = Config.app_user.user_id;
		open_dev_dialog();
		Host.click(DEV + "btn_new_account");
		Assert.True(Host.run_until(() => Host.home_base_loaded && Config.app_user.user_id != user_id, 20), TextScreen.render());
		Assert.Contains(Config.field._id_to_object.Values, o => o is HumanHg);
	}

	[Fact]
	public void reset_asks_first_then_resets_the_account_on_the_server()
	{
		open_dev_dialog();
		Host.click(DEV + "btn_lvlup");
		Assert.True(Host.run_until(() => (int)Config.app_user.level > 1, 5));
		at_home();
		open_dev_dialog();
		Host.click(DEV + "btn_reset");
		Assert.Contains("AlertDialog(Clone)/text: Do you want to reset current user ?", TextScreen.render());
		Host.click("GUI/dialog_container/AlertDialog(Clone)/ok_btn");
		Assert.True(Host.run_until(() => shown("AlertDialog(Clone)/text: Please restart game"), 5), TextScreen.render());
		// the next login gets the start's player again
		Config.scene.relogin();
		Assert.True(Host.run_until(() => Host.home_base_loaded && (int)Config.app_user.level == 1, 20), TextScreen.render());
	}

	// the reset holds over the tester's restart: the error's report still carries the old player's money and
	// experience, which the server leaves until the next login
	[Fact]
	public void a_reset_player_is_the_starts_after_the_restart()
	{
		open_dev_dialog();
		Host.click(DEV + "btn_lvlup");
		Assert.True(Host.run_until(() => (int)Config.app_user.level > 1, 5));
		at_home();
		open_dev_dialog();
		Host.click(DEV + "btn_reset");
		Host.click("GUI/dialog_container/AlertDialog(Clone)/ok_btn");
		Assert.True(Host.run_until(() => shown("AlertDialog(Clone)/text: Please restart game"), 5), TextScreen.render());
		open_dev_dialog();
		var logins = game.server.log.Count(c => c == "login");
		var errors = game.server.log.Count(c => c == "log_client_error");
		Host.click(DEV + "btn_make_error");
		Assert.True(Host.run_until(() => game.server.log.Count(c => c == "log_client_error") > errors && Host.find("GUI/dialog_container/ErrorDialog(Clone)/refresh_btn") != null, 3), TextScreen.render());
		Host.click("GUI/dialog_container/ErrorDialog(Clone)/refresh_btn");
		Assert.True(Host.run_until(() => game.server.log.Count(c => c == "login") > logins && Host.home_base_loaded && Config.request_queue.get_command_count("login") == 0, 20), TextScreen.render());
		Assert.Equal(1, (int)Config.app_user.level);
		Assert.Equal(100, (int)Config.app_user.gold);
		Assert.Equal(5000, (long)Config.app_user.money);
	}
}

// Without the tester setting (the session's program): no dev button shows.
[Collection("session")]
public class NoDevTests
{
	[Fact]
	public void a_plain_player_sees_no_dev_button()
	{
		Assert.False(Config.is_dev);
		Host.run_until(() => !Config.scene.load_screen.gameObject.activeSelf, 10);
		Host.click("GUI/screen_panel/settings");
		Host.run_for(0.5f);
		var screen = TextScreen.render();
		Assert.Contains("SettingsDialogMobile(Clone)", screen);
		Assert.DoesNotContain("m_b_dev", screen);
		Assert.DoesNotContain("m_b_editor", screen);
		Assert.DoesNotContain("skip_tutorials_bt", screen);
		Config.gui_manager.close_all_dialogs();
		// nor the attack map's attack by id
		Host.click("GUI/bottom_right_panel/btn_attack");
		Assert.True(Host.run_until(() => TextScreen.render().Contains("AttackDialog(Clone)/stars_value"), 5), TextScreen.render());
		Assert.DoesNotContain("attack_by_id", TextScreen.render());
		Config.gui_manager.close_all_dialogs();
	}
}

[CollectionDefinition("editor")]
public class EditorCollection : ICollectionFixture<TesterFixture> { }

// The level editor (SettingsDialog on_editor): a one-way trip in the first commit (the request queue stays off),
// so it has a program of its own.
[Collection("editor")]
public class EditorTests
{
	const string PANEL = "GUI/editor_panel/";
	readonly TesterFixture game;

	public EditorTests(TesterFixture game)
	{
		this.game = game;
	}

	static void click(string path)
	{
		Assert.True(Host.click(path), "no " + path + "\n" + TextScreen.render());
		Host.run_for(0.3f);
	}

	static void in_editor()
	{
		if (Config.mode == StageMode.MODE_PVE_EDITOR) return;
		Assert.True(Host.run_until(() => Host.home_base_loaded && !Config.scene.load_screen.gameObject.activeSelf, 20));
		Config.gui_manager.close_all_dialogs();
		click("GUI/screen_panel/settings");
		click("GUI/dialog_container/SettingsDialogMobile(Clone)/m_b_editor");
		Assert.Equal(StageMode.MODE_PVE_EDITOR, Config.mode);
	}

	[Fact]
	public void the_editor_opens_on_an_empty_field_with_its_panel()
	{
		in_editor();
		var screen = TextScreen.render();
		Assert.Contains(PANEL + "buildings", screen);
		Assert.Contains(PANEL + "swtich_race/text: " + Config.app_user.race, screen);
		Assert.DoesNotContain("GUI/shop_panel/btn_shop", screen);
		Assert.DoesNotContain(Config.field._id_to_object.Values, o => o is HumanExtractor);
	}

	// a building of the editor's shop, placed by a tap (where it can stand)
	static void place(string tag, int x, int y)
	{
		click(PANEL + "buildings");
		click("GUI/dialog_container/ShopDialog(Clone)/button_resources");
		click("GUI/dialog_container/BuildsShopDialog(Clone)/grid_items_container/" + tag + "/buy_btn");
		Host.tap_cell(x, y);
		Host.run_for(0.3f);
	}

	[Fact]
	public void the_editor_saves_a_headquarters_a_cache_and_a_unit_without_the_server()
	{
		in_editor();
		var requests = game.server.log.Count;
		place("hg", 25, 25);
		place("cache", 25, 25);
		Assert.DoesNotContain(Config.field._id_to_object.Values, o => o is HumanCache);
		Host.tap_cell(30, 30);
		Host.run_for(0.3f);
		click(PANEL + "units");
		Assert.True(Host.press("GUI/dialog_container/UnitSelectDialog(Clone)/items_container/UpgradeUnitCell(Clone)", 0.1f));
		Host.run_for(0.3f);
		Host.tap_cell(20, 20);
		Host.run_for(0.3f);
		var old = Console.Out;
		var writer = new System.IO.StringWriter();
		Console.SetOut(writer);
		try { click(PANEL + "save"); } finally { Console.SetOut(old); }
		foreach (var saved in new[] { "\"class\":\"HumanHg\"", "\"class\":\"HumanCache\"", "\"class\":\"HumanTank\"", "\"upgrades\":[" })
			Assert.Contains(saved, writer.ToString());
		// the request queue is off: nothing went to the server
		Assert.Equal(requests, game.server.log.Count);
	}

	[Fact]
	public void the_editors_units_place_the_chosen_unit_by_a_tap()
	{
		in_editor();
		click(PANEL + "units");
		Assert.Contains("UnitSelectDialog(Clone)/title: Units", TextScreen.render());
		Assert.True(Host.press("GUI/dialog_container/UnitSelectDialog(Clone)/items_container/UpgradeUnitCell(Clone)", 0.1f));
		Host.run_for(0.3f);
		Assert.IsType<EditorDeployTool>(Config.field.tool);
		Assert.False(Host.dialog_shown);
		Host.tap_cell(20, 20);
		Host.run_for(0.3f);
		Assert.Matches(@"field: HumanTank #\d+ at 20,20", TextScreen.render());
	}

	[Fact]
	public void the_race_switch_save_and_test_buttons()
	{
		in_editor();
		var race = Config.app_user.race;
		click(PANEL + "swtich_race");
		Assert.NotEqual(race, Config.app_user.race);
		Assert.Contains(PANEL + "swtich_race/text: " + Config.app_user.race, TextScreen.render());
		click(PANEL + "swtich_race");
		Assert.Equal(race, Config.app_user.race);
		var old = Console.Out;
		var writer = new System.IO.StringWriter();
		Console.SetOut(writer);
		try { click(PANEL + "save"); } finally { Console.SetOut(old); }
		Assert.Matches("ExternalCall: saveFile\\(\\{.*\"field\":\\{", writer.ToString());
		click(PANEL + "attack");
		Assert.Contains("AlertDialog(Clone)/text: Comming soon", TextScreen.render());
		click("GUI/dialog_container/AlertDialog(Clone)/ok_btn");
	}
}

// A tester in the tutorial: the tutorial's task binds the skip-tutorials button
public class TesterTutorialFixture : GameFixture, IDisposable
{
	static TesterTutorialFixture()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_TESTER", "1");
		Environment.SetEnvironmentVariable("GAME_SERVER_TUTORIAL", "1");
	}

	public new void Dispose()
	{
		base.Dispose();
		Environment.SetEnvironmentVariable("GAME_SERVER_TESTER", null);
		Environment.SetEnvironmentVariable("GAME_SERVER_TUTORIAL", null);
	}
}

[CollectionDefinition("dev-tutorial")]
public class DevTutorialCollection : ICollectionFixture<TesterTutorialFixture> { }

[Collection("dev-tutorial")]
public class SkipTutorialTests
{
	[Fact]
	public void the_skip_button_ends_the_tutorial()
	{
		Assert.True(Host.run_until(() => TextScreen.render().Contains("NotifyDialog(Clone)/text: "), 10), TextScreen.render());
		Assert.True(TutorialManager.tutorial_active);
		Assert.True(Host.click("GUI/resources_panel/skip_tutorials_bt"), TextScreen.render());
		Assert.True(Host.run_until(() => !TutorialManager.tutorial_active && !TextScreen.render().Contains("NotifyDialog(Clone)"), 10), TextScreen.render());
	}
}
