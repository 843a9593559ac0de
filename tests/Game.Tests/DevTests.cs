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
		Config.gui_manager.close_all_dialogs();
		Assert.True(Host.run_until(() => Host.home_base_loaded && !Host.dialog_shown && !Config.scene.load_screen.gameObject.activeSelf, 20), TextScreen.render());
	}

	static void open_dev_dialog()
	{
		at_home();
		Host.click("GUI/screen_panel/settings");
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
	}

	[Fact]
	public void add_gold_adds_the_packs_gold()
	{
		var gold = (int)Config.app_user.gold;
		open_dev_dialog();
		Host.click(DEV + "btn_add_gold");
		Assert.True(Host.run_until(() => (int)Config.app_user.gold == gold + 1000, 5));
		Assert.True(Host.run_until(() => shown("GUI/resources_panel/resource2: " + StringHelper.format_cost(gold + 1000, " ")), 5), TextScreen.render());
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
	}
}
