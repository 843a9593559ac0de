using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// named to run after "game" (collections run in the order of their names; the start test expects the first start)
[CollectionDefinition("pvp_pve_battle")]
public class BattleCollection : ICollectionFixture<GameFixture> { }

// Battle jobs: the attack map, a PvE level, a PvP search and its battle, deploying units, the end of a battle.
[Collection("pvp_pve_battle")]
public class BattleTests
{
	const string DIALOG = "GUI/dialog_container/";
	const string MAP = DIALOG + "AttackDialog(Clone)/";
	const string UNITS = "GUI/attack_units_panel/grid/1/";
	readonly GameFixture game;

	public BattleTests(GameFixture game)
	{
		this.game = game;
		// each test starts at the home base (a failed one may have left a battle, the start may not have logged in:
		// the code's own relogin)
		if (!Host.run_until(() => Config.mode == StageMode.MODE_BUILDER && Host.home_base_loaded && !Host.dialog_shown, 5)) Config.scene.relogin();
		Assert.True(Host.run_until(() => Config.mode == StageMode.MODE_BUILDER && Host.home_base_loaded && !Host.dialog_shown, 20), TextScreen.render());
		// an army of at least 20 (below it a new player gets the soldiers hint, not the attack map): the server's
		// inventory, brought by the code's own relogin
		if (ItemsManager.count_by_id(1101) < 26)
		{
			account.items.Cast<Newtonsoft.Json.Linq.JObject>().First(i => (int)i["item_id"] == 1101)["count"] = 40;
			relogin();
		}
	}

	void relogin()
	{
		var logins = game.server.log.Count(c => c == "login");
		Config.scene.relogin();
		Assert.True(Host.run_until(() => game.server.log.Count(c => c == "login") > logins && Host.home_base_loaded && !Host.dialog_shown, 20), TextScreen.render());
	}

	GameServer.Server.Account account { get { return game.server.account_of(Config.app_user.user_id); } }

	static void click(string path)
	{
		Assert.True(Host.run_until(() => Host.find(path) != null, 10), "no " + path + "\n" + TextScreen.render());
		// a new dialog's buttons are set up in its Start, on the next frames
		Host.run_for(0.3f);
		Host.click(path);
	}

	static void see(string text, float seconds = 10)
	{
		Assert.True(Host.run_until(() => TextScreen.render().Contains(text), seconds), "no " + text + "\n" + TextScreen.render());
	}

	static int destruction
	{
		get { return DestructionManager.percents; }
	}

	static void open_map()
	{
		click("GUI/bottom_right_panel/btn_attack");
		see(MAP + "stars_value");
	}

	// units on cells left and right of the storages (out of the safe zone), placed one a tap
	static void deploy(params int[][] cells)
	{
		// the base's load screen opens first (the camera comes to the headquarters)
		Host.run_for(2);
		click(UNITS + "use_btn");
		foreach (var cell in cells)
		{
			Host.tap_cell(cell[0], cell[1]);
			Host.run_for(0.1f);
		}
	}

	// the confirmed end (AttackUnitsPanel.on_end_battle), WinDialog, and back at the home base
	void end_and_return_home(string title)
	{
		click("GUI/attack_units_panel/end_battle_btn");
		click(DIALOG + "AlertDialog(Clone)/ok_btn");
		see(DIALOG + "WinDialog(Clone)/title: " + title);
		click(DIALOG + "WinDialog(Clone)/ok_btn");
		Assert.True(Host.run_until(() => Config.mode == StageMode.MODE_BUILDER && Host.home_base_loaded, 20), TextScreen.render());
	}

	[Fact]
	public void the_attack_map_shows_the_pve_levels_their_stars_and_the_search()
	{
		open_map();
		var screen = TextScreen.render();
		// levels 1 to 3 are won with three stars each by a player who finished the tutorial
		Assert.Contains(MAP + "stars_value: 9/15", screen);
		Assert.Contains("PveDialogItem(Clone)#2/show_btn/text: pve4_name", screen);
		Assert.Contains("[click] " + MAP + "find_user", screen);
		Assert.Contains("load_pve", game.server.log);
		click(MAP + "close_btn");
	}

	[Fact]
	public void a_pve_level_is_won_with_units_and_its_loot_counted_at_home()
	{
		var money = (long)Config.app_user.money;
		open_map();
		click(MAP + "panel/PveDialogItem(Clone)#2/show_btn");
		click(MAP + "attack");
		see("field: HumanStorage #2 at 19,25 hp 500/500");
		Assert.Equal(4, Config.current_user.pve_id);
		var units = ItemsManager.count_by_id(1101);
		deploy(new[] { 12, 25 }, new[] { 12, 26 }, new[] { 12, 27 }, new[] { 37, 25 }, new[] { 37, 26 }, new[] { 37, 27 });
		see("HumanGunner unit at");
		Assert.Equal(StageMode.MODE_PVE_BATTLE, Config.mode);
		Assert.True(Host.run_until(() => Regex.IsMatch(TextScreen.render(), @"HumanStorage #\d at \d+,\d+ hp [1-4]\d\d/500"), 15), TextScreen.render());
		// both storages fall: 2 of 3 buildings, a win
		Assert.True(Host.run_until(() => destruction >= 50, 40), TextScreen.render());
		Assert.DoesNotContain("HumanStorage", TextScreen.render());
		Assert.Equal(units - 6, ItemsManager.count_by_id(1101));
		var loot = Mathf.RoundToInt(AttackManager.Instance.stolen_loot);
		Assert.True(loot > 0);
		end_and_return_home("win_dialog_title_win");
		Assert.Equal(money + loot, (long)Config.app_user.money);
		var level = PveManager.pve_by_id(4);
		Assert.True(level.completed);
		Assert.Equal(1, (int)level.stars);
		Assert.Equal(1, (int)account.pve.First(l => (int)l["level_id"] == 4)["stars"]);
		Assert.Equal("pve", account.battles.Last().type);
	}

	[Fact]
	public void a_pvp_search_shows_an_opponent_next_costs_money_and_the_battle_is_kept_with_its_replay()
	{
		var money = (long)Config.app_user.money;
		open_map();
		click(MAP + "find_user");
		see("GUI/attack_player_panel/player_name: ");
		Assert.Equal(StageMode.MODE_PVP_PREVIEW, Config.mode);
		var first = Config.current_user.name;
		Assert.Equal(money - 10, (long)Config.app_user.money);
		click("GUI/attack_rb_panel/next_user_btn");
		Assert.True(Host.run_until(() => Config.current_user.name != first, 10), TextScreen.render());
		see("field: HumanStorage #2 at 24,19");
		Assert.Equal(money - 20, (long)Config.app_user.money);
		var opponent = Config.current_user.user_id;
		deploy(new[] { 23, 15 }, new[] { 24, 15 }, new[] { 25, 15 }, new[] { 23, 34 }, new[] { 24, 34 }, new[] { 25, 34 });
		// the first unit starts the attack (start_attack)
		Assert.True(Host.run_until(() => Config.mode == StageMode.MODE_PVP_BATTLE, 10), TextScreen.render());
		Assert.True(Host.run_until(() => destruction >= 50, 40), TextScreen.render());
		var loot = Mathf.RoundToInt(AttackManager.Instance.stolen_loot);
		end_and_return_home("win_dialog_title_win");
		Assert.Equal(money - 20 + loot, (long)Config.app_user.money);
		var battle = account.battles.Last();
		Assert.Equal("attack", battle.type);
		Assert.Equal(opponent, battle.opponent["user_id"].ToString());
		Assert.True(battle.success);
		Assert.Equal(loot, battle.stolen);
		Assert.NotNull(battle.replay);
		Assert.True(battle.replay.Length > 4);
	}

	[Fact]
	public void a_unit_tapped_in_the_safe_zone_is_not_placed()
	{
		open_map();
		click(MAP + "find_user");
		see("field: HumanStorage #2");
		var units = ItemsManager.count_by_id(1101);
		deploy(new[] { 25, 25 });
		see("FloatText(Clone)/label: attack_to_close");
		Host.run_for(1);
		Assert.DoesNotContain("HumanGunner unit", TextScreen.render());
		Assert.Equal(units, ItemsManager.count_by_id(1101));
		Assert.Equal(StageMode.MODE_PVP_PREVIEW, Config.mode);
		// no battle has started: the end button goes straight home
		click("GUI/attack_units_panel/end_battle_btn");
		Assert.True(Host.run_until(() => Config.mode == StageMode.MODE_BUILDER && Host.home_base_loaded, 20), TextScreen.render());
	}

	[Fact]
	public void a_search_without_the_money_for_it_opens_the_no_money_dialog()
	{
		var money = Config.app_user.money;
		Config.app_user.money = 5;
		try
		{
			open_map();
			click(MAP + "find_user");
			see(DIALOG + "NoMoneyDialog(Clone)");
			Assert.Equal(StageMode.MODE_BUILDER, Config.mode);
			Assert.DoesNotContain("get_random_user", game.server.log.Skip(game.server.log.Count - 3));
		}
		finally
		{
			Config.app_user.money = money;
			Config.gui_manager.close_all_dialogs();
		}
	}

	// the player's state as the server keeps it, brought to the client by the code's own relogin
	void relogin_with(string key, long value)
	{
		account.user[key] = value;
		relogin();
	}

	[Fact]
	public void a_search_under_a_shield_warns_first()
	{
		var searches = game.server.log.Count(c => c == "get_random_user");
		relogin_with("shield_time", DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3600);
		try
		{
			Assert.True(Config.app_user.shield_time > 0);
			open_map();
			click(MAP + "find_user");
			see(DIALOG + "AlertDialog(Clone)/title: shield_down_dialog_title");
			Host.run_for(1.5f);
			Assert.Equal(searches, game.server.log.Count(c => c == "get_random_user"));
			click(DIALOG + "AlertDialog(Clone)/ok_btn");
			Assert.True(Host.run_until(() => game.server.log.Count(c => c == "get_random_user") == searches + 1, 10), TextScreen.render());
			see("field: HumanStorage #2");
			click("GUI/attack_units_panel/end_battle_btn");
			Assert.True(Host.run_until(() => Config.mode == StageMode.MODE_BUILDER && Host.home_base_loaded, 20), TextScreen.render());
		}
		finally { relogin_with("shield_time", 0); }
	}
}
