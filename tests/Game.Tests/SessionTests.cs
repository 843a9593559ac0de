/*
 * Drives the running game through its host to check the session. The tests reach the shared
 * GameFixture (one started game and server) through the constructor. They change the server's next
 * answer with the GAME_SERVER_STATE environment variable, trigger a relogin, then poll with
 * Host.run_until and read the rendered text screen. Most tests end back on the home base
 * (back_home, or a wait on home_shown) so the next test on the same game starts from it. The
 * second class starts the built program as its own process, feeding commands on standard input and
 * reading standard output.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests in the "session" collection share one GameFixture instance, so they run against one
/// started game and see each other's effects; they run one after another because the assembly
/// disables parallelization.
/// </summary>
[CollectionDefinition("session")]
public class SessionCollection : ICollectionFixture<GameFixture> { }

// Session and platform jobs: the home base's screen, what the server decides, keep-alive, Escape, errors, platform services.
[Collection("session")]
public class SessionTests
{
	/// <summary>
	/// The shared game: its server's command log already holds entries from earlier tests, so tests
	/// count commands before and after an action instead of expecting exact totals.
	/// </summary>
	readonly GameFixture game;

	public SessionTests(GameFixture game)
	{
		this.game = game;
	}

	[Fact]
	public void the_home_base_shows_only_the_builder_modes_panels()
	{
		// The rendered screen is the failure message, so a failed load shows what was on screen.
		Assert.True(game.loaded, TextScreen.render());
		// The attack, deployment, replay and editor panels must all be absent from the start
		// screen the fixture captured.
		foreach (var panel in new[] { "attack_units_panel", "attack_player_panel", "attack_rb_panel", "deploy_right_panel", "deploy_units_panel", "replay_panel", "editor_panel", "skip_tutorials_bt" })
			Assert.DoesNotContain(panel, game.start_screen);
		Assert.Contains("GUI/shop_panel/btn_shop", game.start_screen);
		Assert.Contains("GUI/bottom_right_panel/btn_attack", game.start_screen);
	}

	// what the program writes to the log while `run` runs
	static string log_of(Action run)
	{
		// Console output is swapped for a synchronized writer so writes from other threads during
		// `run` are serialized; the finally restores the old writer even when `run` throws, so
		// later output still reaches the real console.
		var old = Console.Out;
		var log = new StringWriter();
		Console.SetOut(TextWriter.Synchronized(log));
		try { run(); } finally { Console.SetOut(old); }
		return log.ToString();
	}

	// the server stand-in's setting GAME_SERVER_STATE for the next login (the code's own relogin, as the reconnect does)
	void login_with_state(string state)
	{
		// The server reads this variable when it answers; it is cleared in the finally so later
		// logins get normal answers even when the wait below fails.
		Environment.SetEnvironmentVariable("GAME_SERVER_STATE", state);
		try
		{
			// The login count before the relogin, so the wait sees a new login rather than one
			// from an earlier test.
			var logins = game.server.log.Count(c => c == "login");
			Config.scene.relogin();
			Assert.True(Host.run_until(() => game.server.log.Count(c => c == "login") > logins, 10), TextScreen.render());
			// The extra half second lets the client handle the answer and show its dialog before
			// the caller reads the screen.
			Host.run_for(0.5f);
		}
		finally { Environment.SetEnvironmentVariable("GAME_SERVER_STATE", null); }
	}

	// the home base is up: loaded, no dialog, the load screen closed
	static bool home_shown
	{
		get { return Host.home_base_loaded && !Host.dialog_shown && !Config.scene.load_screen.gameObject.activeSelf; }
	}

	static void back_home()
	{
		// Relogin only when the base is not loaded or a dialog is still open; otherwise the home
		// base is just waited for as it is.
		if (!Host.home_base_loaded || Host.dialog_shown) Config.scene.relogin();
		Assert.True(Host.run_until(() => home_shown, 20), TextScreen.render());
	}

	[Theory]
	[InlineData("technical_works", "AlertDialog(Clone)/title: technical_works_mode_title")]
	[InlineData("seed_error", "AlertDialog(Clone)/title: seed_error_title")]
	[InlineData("ban", "BanDialog(Clone)/title: ban_dialog_title")]
	public void a_state_the_server_decides_stops_the_session_with_its_dialog(string state, string shown)
	{
		login_with_state(state);
		Assert.Contains(shown, TextScreen.render());
		// These answers leave the client disconnected, which is why back_home logs in again, now
		// with the variable already cleared.
		Assert.False(Config.scene.is_connected);
		back_home();
	}

	[Fact]
	public void an_update_required_opens_the_store_page()
	{
		login_with_state("version");
		Assert.Contains("AlertDialog(Clone)/title: game_updated_title", TextScreen.render());
		// Opening the store page is only visible as a log line, so the click and half a second of
		// frames run inside log_of.
		var log = log_of(() => { Host.click("GUI/dialog_container/AlertDialog(Clone)/ok_btn"); Host.run_for(0.5f); });
		Assert.Contains("OpenURL: " + SharedConfig.app_url, log);
		back_home();
	}

	[Fact]
	public void under_attack_counts_down_then_logs_in_again()
	{
		login_with_state("under_attack");
		// The countdown must show 9s soon after the dialog opens; when it runs out the client logs
		// in again without a click and the home base comes back.
		Assert.True(Host.run_until(() => TextScreen.render().Contains("UnderAttackDialog(Clone)/timer: 9s"), 3), TextScreen.render());
		Assert.True(Host.run_until(() => home_shown, 20), TextScreen.render());
	}

	[Fact]
	public void a_relogin_answer_logs_in_again()
	{
		var logins = game.server.log.Count(c => c == "login");
		login_with_state("relogin");
		// The count rises by two: the relogin made by login_with_state and the one the server's
		// relogin answer makes the client do by itself.
		Assert.True(Host.run_until(() => game.server.log.Count(c => c == "login") == logins + 2 && home_shown, 10));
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
		// The alert does not end the session: after ok the dialog closes and the home base is
		// still loaded without a new login.
		Host.click("GUI/dialog_container/AlertDialog(Clone)/ok_btn");
		Assert.True(Host.run_until(() => !Host.dialog_shown, 3));
		Assert.True(Host.home_base_loaded);
	}

	[Fact]
	public void the_base_repairs_itself_with_the_servers_fixes()
	{
		login_with_state("fix_field_objects");
		// The fix_field_objects answer must leave exactly two extractors on the field, and
		// fix_capacity must raise the money maximum to 10000.
		Assert.True(Host.run_until(() => game.server.log.Contains("fix_field_objects") && home_shown
			&& Config.field._id_to_object.Values.Count(o => o.base_class.tag == "extractor") == 2, 10), TextScreen.render());
		login_with_state("fix_capacity");
		Assert.True(Host.run_until(() => game.server.log.Contains("fix_capacity") && home_shown && Config.app_user.max_money == 10000, 10), TextScreen.render());
	}

	[Fact]
	public void an_active_player_keeps_the_session_with_a_sync_every_150_seconds()
	{
		// 16 steps of 10 seconds pass 160 seconds, more than the 150 between syncs; the mouse
		// moves at each step so the player counts as active and the idle disconnect does not fire.
		var syncs = game.server.log.Count(c => c == "sync");
		// the pointer moves now and then (activity) while the game's time passes
		for (var i = 0; i < 16; i++)
		{
			EngineHost.SetMouse(new Vector3(100 + i * 10, 100, 0), false);
			Host.pass_time(10);
		}
		Assert.True(Host.run_until(() => game.server.log.Count(c => c == "sync") > syncs, 5));
		Assert.True(Config.scene.is_connected);
	}

	[Fact]
	public void an_idle_player_is_disconnected_and_the_reconnect_logs_in_again()
	{
		// One second past SharedConfig.player_online_time with no input ends the session and opens
		// the offline dialog, whose ok button reconnects through a new login.
		Host.pass_time(SharedConfig.player_online_time + 1);
		Assert.False(Config.scene.is_connected);
		Assert.Contains("OfflineDialog(Clone)/title: offline_title", TextScreen.render());
		var logins = game.server.log.Count(c => c == "login");
		Host.click("GUI/dialog_container/OfflineDialog(Clone)/ok_btn");
		Assert.True(Host.run_until(() => game.server.log.Count(c => c == "login") > logins && home_shown, 20), TextScreen.render());
	}

	[Fact]
	public void the_push_token_goes_to_the_server_and_the_offline_reminders_are_scheduled()
	{
		// the GCM registration's token, sent as user_mob_token (a turbo command, with the next request: a flush, or a
		// relogin's login when an earlier test made one first), kept by the server
		Assert.True(Host.run_until(() => Config.app_user.token == GCM.GetRegistrationId() && (string)game.server.account_of(Config.app_user.user_id).user["token"] == GCM.GetRegistrationId(), 10));
		Assert.StartsWith("local-", Config.app_user.token);
		// the login's local notifications: the offline reminders, each scheduled after its old one was cancelled
		var texts = EtceteraAndroid.scheduledNotifications.Select(n => n.subtitle).ToList();
		Assert.Contains("notification_text_offline_24_hours", texts);
		Assert.Contains("notification_text_offline_72_hours", texts);
		Assert.Contains("notification_text_offline_7_days", texts);
		Assert.Equal(texts.Count, texts.Distinct().Count());
	}

	[Fact]
	public void the_ad_network_has_no_ad_so_the_video_button_stays_hidden()
	{
		// One second of frames gives the ad manager time to ask the network before ad_avaliable is
		// read.
		Host.run_for(1);
		Assert.False(VideoAdsManager.Instance.ad_avaliable);
		Assert.DoesNotContain("video_ad_btn", TextScreen.render());
		// what the button's handler does when there is no ad
		var log = log_of(() => VideoAdsManager.Instance.show_ad());
		Assert.Contains("[VideoAds] Something goes wrong when showing ad", log);
	}

	[Fact]
	public void the_preloader_fetched_the_asset_bundles_from_the_server_stand_in()
	{
		// Only plain bundles with no language are checked; each must already be in the cache after
		// the preloader ran.
		var bundles = BundlesList.bundles_info["android"].Where(b => b.Value.Type == BundleInfo.BUNDLE_TYPE.BUNDLE && string.IsNullOrEmpty(b.Value.Lang)).ToList();
		Assert.NotEmpty(bundles);
		foreach (var bundle in bundles)
			Assert.True(new AssetRequest(bundle.Key, true) { bundle_info = bundle.Value }.isCached(), bundle.Key);
		// The download URL points at the local server on Host.SERVER_PORT, so the cached bundles
		// came from it.
		Assert.StartsWith("http://127.0.0.1:" + Host.SERVER_PORT + "/", new AssetRequest(bundles[0].Key, true) { bundle_info = bundles[0].Value }.GetUrl());
	}

	[Fact]
	public void escape_closes_the_open_dialog_then_asks_to_exit()
	{
		// Escape is ignored while the load screen is up
		Assert.True(Host.run_until(() => home_shown, 10));
		// Settings opens a dialog, the first Escape closes it, the second, with no dialog open,
		// asks to exit, and after a half-second pause the third closes that question.
		Host.click("GUI/screen_panel/settings");
		Host.run_for(0.5f);
		Assert.True(Host.dialog_shown);
		Host.key(KeyCode.Escape);
		Assert.True(Host.run_until(() => !Host.dialog_shown, 3), TextScreen.render());
		Host.key(KeyCode.Escape);
		Assert.True(Host.run_until(() => TextScreen.render().Contains("AlertDialog(Clone)/title: exit_game_label"), 3), TextScreen.render());
		Host.run_for(0.5f);
		Host.key(KeyCode.Escape);
		Assert.True(Host.run_until(() => !Host.dialog_shown, 3), TextScreen.render());
	}
}

// The program itself: the exit and the offline start.
[Collection("restart")]
public class SessionProgramTests
{
	static string run_program(string input, string server_delay = null)
	{
		// Each run gets a new temporary folder through TMPDIR, so it sees no cached data or prefs
		// from other runs.
		var tmp = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"))).FullName;
		var start = new System.Diagnostics.ProcessStartInfo("dotnet", "\"" + typeof(Host).Assembly.Location + "\"")
			{ RedirectStandardInput = true, RedirectStandardOutput = true };
		start.Environment["TMPDIR"] = tmp;
		if (server_delay != null) start.Environment["GAME_HOST_SERVER_DELAY"] = server_delay;
		using (var program = System.Diagnostics.Process.Start(start))
		{
			// Output is read asynchronously before input is written, so a full output pipe cannot
			// block the child while the test waits for it to exit.
			var output = program.StandardOutput.ReadToEndAsync();
			program.StandardInput.Write(input);
			// The program must stop by itself within 120000 ms with exit code 0, so the input has
			// to end with a command that ends it.
			Assert.True(program.WaitForExit(120000));
			Assert.Equal(0, program.ExitCode);
			return output.Result;
		}
	}

	[Fact]
	public void the_offline_start_shows_the_preloaders_dialog_and_its_retry_reaches_the_home_base()
	{
		// With the server delayed by 5, the script waits 6, long enough for the preloader to give
		// up and show its offline dialog; ok retries the start.
		var output = run_program("wait 6\nclick Singletons/dialog_container/PreloaderOfflineDialog(Clone)/ok_btn\nwait 5\nshow\nquit\n", "5");
		var dialog = output.IndexOf("PreloaderOfflineDialog(Clone)/title: Connection error");
		Assert.True(dialog > 0, output);
		// Both searches start at the dialog's position, so the field and the login must come after
		// the dialog, not before it.
		Assert.True(output.IndexOf("field: HumanHg", dialog) > dialog, output);
		Assert.True(output.IndexOf("cmd=login", dialog) > dialog, output);
	}

	[Fact]
	public void the_start_writes_the_analytics_events_to_the_log()
	{
		// Only quit is sent, yet the start's analytics lines must already be in the output.
		var output = run_program("quit\n");
		Assert.Contains("AppsFlyer: launch", output);
		Assert.Contains("DeltaDNA: onLaunch", output);
		Assert.Contains("GameAnalytics: Session:Loading Time", output);
	}

	// the input stays open: the program ends by the exit confirmation's ok
	[Fact]
	public void confirming_the_exit_ends_the_program()
	{
		// the first Escape closes the start's "You were attacked" dialog (the battles while away)
		var output = run_program("wait 2\nkey Escape\nwait 1\nkey Escape\nshow\nclick GUI/dialog_container/AlertDialog(Clone)/ok_btn\n");
		Assert.Contains("AlertDialog(Clone)/title: exit_game_label", output);
	}
}
