using System;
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
}
