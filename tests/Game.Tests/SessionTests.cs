using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[CollectionDefinition("session")]
public class SessionCollection : ICollectionFixture<GameFixture> { }

// Session and platform jobs: the home base's screen, what the server decides, keep-alive, Escape, errors, platform services.
[Collection("session")]
public class SessionTests
{
	readonly GameFixture game;

	public SessionTests(GameFixture game)
	{
		this.game = game;
	}

	[Fact]
	public void the_home_base_shows_only_the_builder_modes_panels()
	{
		Assert.True(game.loaded, TextScreen.render());
		foreach (var panel in new[] { "attack_units_panel", "attack_player_panel", "attack_rb_panel", "deploy_right_panel", "deploy_units_panel", "replay_panel", "editor_panel", "skip_tutorials_bt" })
			Assert.DoesNotContain(panel, game.start_screen);
		Assert.Contains("GUI/shop_panel/btn_shop", game.start_screen);
		Assert.Contains("GUI/bottom_right_panel/btn_attack", game.start_screen);
	}

	// what the program writes to the log while `run` runs
	static string log_of(Action run)
	{
		var old = Console.Out;
		var log = new StringWriter();
		Console.SetOut(TextWriter.Synchronized(log));
		try { run(); } finally { Console.SetOut(old); }
		return log.ToString();
	}

	// the server stand-in's setting GAME_SERVER_STATE for the next login (the code's own relogin, as the reconnect does)
	void login_with_state(string state)
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_STATE", state);
		try
		{
			var logins = game.server.log.Count(c => c == "login");
			Config.scene.relogin();
			Assert.True(Host.run_until(() => game.server.log.Count(c => c == "login") > logins, 10), TextScreen.render());
			Host.run_for(0.5f);
		}
		finally { Environment.SetEnvironmentVariable("GAME_SERVER_STATE", null); }
	}

	static void back_home()
	{
		if (!Host.home_base_loaded || Host.dialog_shown) Config.scene.relogin();
		Assert.True(Host.run_until(() => Host.home_base_loaded && !Host.dialog_shown, 20), TextScreen.render());
	}

	[Theory]
	[InlineData("technical_works", "AlertDialog(Clone)/title: technical_works_mode_title")]
	[InlineData("seed_error", "AlertDialog(Clone)/title: seed_error_title")]
	[InlineData("ban", "BanDialog(Clone)/title: ban_dialog_title")]
	public void a_state_the_server_decides_stops_the_session_with_its_dialog(string state, string shown)
	{
		login_with_state(state);
		Assert.Contains(shown, TextScreen.render());
		Assert.False(Config.scene.is_connected);
		back_home();
	}

	[Fact]
	public void an_update_required_opens_the_store_page()
	{
		login_with_state("version");
		Assert.Contains("AlertDialog(Clone)/title: game_updated_title", TextScreen.render());
		var log = log_of(() => { Host.click("GUI/dialog_container/AlertDialog(Clone)/ok_btn"); Host.run_for(0.5f); });
		Assert.Contains("OpenURL: " + SharedConfig.app_url, log);
		back_home();
	}

	[Fact]
	public void under_attack_counts_down_then_logs_in_again()
	{
		login_with_state("under_attack");
		Assert.True(Host.run_until(() => TextScreen.render().Contains("UnderAttackDialog(Clone)/timer: 9s"), 3), TextScreen.render());
		Assert.True(Host.run_until(() => Host.home_base_loaded && !Host.dialog_shown, 15), TextScreen.render());
	}

	[Fact]
	public void a_relogin_answer_logs_in_again()
	{
		var logins = game.server.log.Count(c => c == "login");
		login_with_state("relogin");
		Assert.True(Host.run_until(() => game.server.log.Count(c => c == "login") == logins + 2 && Host.home_base_loaded, 10));
	}

	[Fact]
	public void an_alert_of_the_server_shows_over_the_home_base()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_STATE", "alert");
		try
		{
			// the next answer after the login: here the sync of the keep-alive
			Config.request_queue.add_queued_command("sync");
			Assert.True(Host.run_until(() => TextScreen.render().Contains("AlertDialog(Clone)/text: server_alert_text"), 5), TextScreen.render());
		}
		finally { Environment.SetEnvironmentVariable("GAME_SERVER_STATE", null); }
		Host.click("GUI/dialog_container/AlertDialog(Clone)/ok_btn");
		Assert.True(Host.run_until(() => !Host.dialog_shown, 3));
		Assert.True(Host.home_base_loaded);
	}
}
