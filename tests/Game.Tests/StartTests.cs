/*
 * Sets up the one running game that test collections share and checks what its start produced.
 * GameFixture starts the host and server with a fresh prefs path, waits for the home base and
 * records the start screen; disposing it resets the engine and stops the server. StartTests reads
 * that recorded state, and ProgramTests starts the built program twice in one folder to check that
 * the second start reuses the downloaded data package.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game runs once for all tests: the engine stand-in is one per process, like the engine.
public class GameFixture : IDisposable
{
	public readonly GameServer.Server server;
	public readonly bool loaded;
	public readonly string start_screen;

	public GameFixture()
	{
		// Prefs go to a new temporary path so no saved state from an earlier run is used.
		var prefs = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		server = Host.start(Host.find_data_folder(), prefs);
		// Whether the home base came up within 120 is stored, not asserted, so the tests report
		// the failure with the screen.
		loaded = Host.run_until(() => Host.home_base_loaded, 120);
		// the resource counter runs up to the player's money over some frames
		Host.run_until(() => TextScreen.render().Contains("resource1: 5 000"), 10);
		// Captured once, so tests read the start's screen even after other tests changed it.
		start_screen = TextScreen.render();
	}

	public void Dispose()
	{
		EngineHost.Reset();
		server.Dispose();
	}
}

[CollectionDefinition("game")]
public class GameCollection : ICollectionFixture<GameFixture> { }

[Collection("game")]
public class StartTests
{
	readonly GameFixture game;

	public StartTests(GameFixture game)
	{
		this.game = game;
	}

	[Fact]
	public void start_logs_in_to_the_home_base_with_its_headquarters()
	{
		Assert.True(game.loaded, TextScreen.render());
		// Sync and flush can come at any time, so they are filtered out; the first four other
		// commands must be the start's order.
		Assert.Equal(new[] { "get_binary_data", "package.zip", "check_user", "login" }, game.server.log.Where(c => c != "sync" && c != "flush").Take(4));
		Assert.Contains(Config.field._id_to_object.Values, o => o is HumanHg);
		Assert.Contains("player_name: Commander", game.start_screen);
		Assert.Contains("resource1: 5 000", game.start_screen);
	}

	[Fact]
	public void a_tap_on_the_headquarters_opens_its_menu()
	{
		Host.tap_cell(25, 25);
		Assert.True(Host.run_until(() => TextScreen.render().Contains("ObjectMenu(Clone)/info_btn"), 5), TextScreen.render());
	}
}

// The program itself, started twice on one device: the second start keeps the cached data package.
[Collection("restart")]
public class ProgramTests
{
	static string run_program(string tmp)
	{
		var start = new System.Diagnostics.ProcessStartInfo("dotnet", "\"" + typeof(Host).Assembly.Location + "\"")
			{ RedirectStandardInput = true, RedirectStandardOutput = true };
		start.Environment["TMPDIR"] = tmp;
		using (var program = System.Diagnostics.Process.Start(start))
		{
			var output = program.StandardOutput.ReadToEndAsync();
			// Only quit is sent, so each run does just the start and exits.
			program.StandardInput.WriteLine("quit");
			Assert.True(program.WaitForExit(120000));
			Assert.Equal(0, program.ExitCode);
			return output.Result;
		}
	}

	[Fact]
	public void a_second_start_keeps_the_cached_package()
	{
		// Both runs use this folder as TMPDIR: the first must download because the folder is new,
		// and the second finds the first's cache.
		var tmp = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"))).FullName;
		var first = run_program(tmp);
		Assert.Contains("Hash mistmatch, downloading update", first);
		Assert.Contains("field: HumanHg", first);
		var second = run_program(tmp);
		Assert.Contains("Hash match, use client data", second);
		Assert.Contains("field: HumanHg", second);
	}
}
