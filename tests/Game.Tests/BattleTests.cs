using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static BattleTests;

[CollectionDefinition("battle")]
public class BattleCollection : ICollectionFixture<GameFixture> { }

// Battle jobs: the attack map, a PvE level, a PvP search and its battle, deploying units, the end of a battle.
[Collection("battle")]
public class BattleTests
{
	const string DIALOG = "GUI/dialog_container/";
	const string MAP = DIALOG + "AttackDialog(Clone)/";
	const string UNITS = "GUI/attack_units_panel/grid/1/";
	readonly GameFixture game;

	public BattleTests(GameFixture game)
	{
		this.game = game;
		// the start's report of the defences while away (the battle log's NewBattleDialog) is closed first
		if (Host.run_until(() => Host.find(DIALOG + "NewBattleDialog(Clone)/ok_btn") != null, 3)) click(DIALOG + "NewBattleDialog(Clone)/ok_btn");
		// each test starts at the home base (a failed one may have left a battle, the start may not have logged in:
		// the code's own relogin)
		if (!Host.run_until(() => Config.mode == StageMode.MODE_BUILDER && Host.home_base_loaded && !Host.dialog_shown, 5)) Config.scene.relogin();
		Assert.True(Host.run_until(() => Config.mode == StageMode.MODE_BUILDER && Host.home_base_loaded && !Host.dialog_shown, 20), TextScreen.render());
		// an army of at least 20 (below it a new player gets the soldiers hint, not the attack map), and the hero's
		// tutorials seen (else the hero's level-up task follows a battle): the server's state, brought by the code's own relogin
		var hero_tutorials = SharedConfig.tutorial_heal_hero_flag | SharedConfig.tutorial_lvl_up_hero_flag | SharedConfig.tutorial_hero_control_flag;
		if (ItemsManager.count_by_id(1101) < 26 || (Config.app_user.tutorial_flag & hero_tutorials) != hero_tutorials)
		{
			account.items.Cast<Newtonsoft.Json.Linq.JObject>().First(i => (int)i["item_id"] == 1101)["count"] = 40;
			account.user["tutorial_flag"] = (int)account.user["tutorial_flag"] | hero_tutorials;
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

	internal static void click(string path)
	{
		Assert.True(Host.run_until(() => Host.find(path) != null, 10), "no " + path + "\n" + TextScreen.render());
		// a new dialog's buttons are set up in its Start, on the next frames
		Host.run_for(0.3f);
		Host.click(path);
	}

	internal static void see(string text, float seconds = 10)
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

	bool opened_box;

	// the confirmed end (AttackUnitsPanel.on_end_battle), WinDialog, and back at the home base
	void end_and_return_home(string title)
	{
		click("GUI/attack_units_panel/end_battle_btn");
		click(DIALOG + "AlertDialog(Clone)/ok_btn");
		win_dialog_and_home(title);
	}

	// a battle's loot chest (OpenBoxDialog) opened, then WinDialog, and back at the home base
	void win_dialog_and_home(string title)
	{
		// a PvP battle's loot chest (a building's try_drop): OpenBoxDialog first, its box opened, then closed
		if (Host.run_until(() => Host.find(DIALOG + "OpenBoxDialog(Clone)/open_btn") != null || Host.find(DIALOG + "WinDialog(Clone)/ok_btn") != null, 10)
			&& Host.find(DIALOG + "OpenBoxDialog(Clone)/open_btn") != null)
		{
			// (a box without a dropped chest closes by itself at once)
			Host.run_for(0.5f);
		}
		if (Host.find(DIALOG + "OpenBoxDialog(Clone)/open_btn") != null)
		{
			opened_box = true;
			click(DIALOG + "OpenBoxDialog(Clone)/open_btn");
			Host.run_for(4);
			click(DIALOG + "OpenBoxDialog(Clone)/open_btn");
		}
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
		// the home base comes back with the player as the server keeps him
		var money = (long)account.user["money"];
		open_map();
		click(MAP + "panel/PveDialogItem(Clone)#2/show_btn");
		click(MAP + "attack");
		see("field: HumanStorage #2 at 19,25 level 1 hp 500/500");
		Assert.Equal(4, Config.current_user.pve_id);
		var units = ItemsManager.count_by_id(1101);
		deploy(new[] { 12, 25 }, new[] { 12, 26 }, new[] { 12, 27 }, new[] { 37, 25 }, new[] { 37, 26 }, new[] { 37, 27 });
		see("HumanGunner unit at");
		Assert.Equal(StageMode.MODE_PVE_BATTLE, Config.mode);
		Assert.True(Host.run_until(() => Regex.IsMatch(TextScreen.render(), @"HumanStorage #\d at \d+,\d+ level \d+ hp [1-4]\d\d/500"), 15), TextScreen.render());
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

	// the third level's own start event (after its scenario) starts PVE3StartTask for a player who has not seen its
	// turret (tutorial_pve3_flag clear; the start's player has seen it), once
	[Fact]
	public void the_third_level_shows_its_turret_to_a_player_new_to_it()
	{
		account.user["tutorial_flag"] = (int)account.user["tutorial_flag"] & ~SharedConfig.tutorial_pve3_flag;
		relogin();
		open_map();
		click(MAP + "panel/PveDialogItem(Clone)#3/show_btn");
		click(MAP + "attack");
		see(DIALOG + "NotifyDialog(Clone)/text: Their base has a stronger turret.");
		click(DIALOG + "NotifyDialog(Clone)/ok_btn");
		see(DIALOG + "NotifyDialog(Clone)/text: Mind this turret, Commander.");
		Assert.IsType<PVE3StartTask>(TutorialManager.current_task);
		click(DIALOG + "NotifyDialog(Clone)/ok_btn");
		Assert.Null(TutorialManager.current_task);
		Assert.True(Host.run_until(() => ((int)account.user["tutorial_flag"] & SharedConfig.tutorial_pve3_flag) != 0, 10));
		deploy(new[] { 12, 25 });
		end_and_return_home(DestructionManager.percents >= 50 ? "win_dialog_title_win" : "win_dialog_title_lose");
	}

	[Fact]
	public void a_map_needing_a_friend_is_unlocked_with_a_bot_for_gold()
	{
		// (the healing scroll's test may have bought the bot already: the server's level as at the start, brought by a relogin)
		var pve5 = account.pve == null ? null : account.pve.Cast<Newtonsoft.Json.Linq.JObject>().First(l => (int)l["level_id"] == 5);
		if (pve5 != null && ((string)pve5["friends"] != "" || (int)pve5["completed"] != 0))
		{
			pve5["friends"] = "";
			pve5["stars"] = 0;
			pve5["completed"] = 0;
			relogin();
		}
		var gold = (int)Config.app_user.gold;
		open_map();
		// pve5 needs a friend: its item opens the request dialog
		click(MAP + "panel/PveDialogItem(Clone)/show_btn");
		see(DIALOG + "OpenMapReqeustDialog(Clone)/buy_btn/text: 10");
		Assert.False(PveManager.can_start_friends(PveManager.pve_by_id(5)));
		click(DIALOG + "OpenMapReqeustDialog(Clone)/buy_btn");
		Assert.True(Host.run_until(() => Host.find(DIALOG + "OpenMapReqeustDialog(Clone)/buy_btn") == null, 10), TextScreen.render());
		Assert.Equal(gold - 10, (int)Config.app_user.gold);
		Assert.True(PveManager.can_start_friends(PveManager.pve_by_id(5)));
		see("[click] " + MAP + "attack");
		Assert.True(Host.run_until(() => (string)account.pve.First(l => (int)l["level_id"] == 5)["friends"] == "0", 10));
		click(MAP + "close_btn");
	}

	[Fact]
	public void a_hero_is_deployed_and_sent_to_a_target()
	{
		open_map();
		click(MAP + "panel/PveDialogItem(Clone)#2/show_btn");
		click(MAP + "attack");
		see("field: HumanStorage #2 at 19,25 level 1 hp 500/500");
		Host.run_for(2);
		// the hero's cell (HeroAttackItem) arms the hero's tool; a tap places him
		click("GUI/attack_units_panel/grid/0/use_btn");
		Host.tap_cell(12, 25);
		see("field: HumanHero unit at");
		Assert.Equal(StageMode.MODE_PVE_BATTLE, Config.mode);
		// the deployed hero's cell again selects him (the unit tool); a tap on the far storage makes it his target:
		// he passes the near one
		click("GUI/attack_units_panel/grid/0/use_btn");
		see("ObjectTitle(Clone)/title: Hero");
		Assert.IsType<UnitTool>(Config.field.tool);
		Host.tap_cell(30, 26);
		Assert.True(Host.run_until(() => Regex.IsMatch(TextScreen.render(), @"HumanStorage #3 at 29,25 level 1 hp [1-4]\d\d/500"), 30), TextScreen.render());
		Assert.Contains("HumanStorage #2 at 19,25 level 1 hp 500/500", TextScreen.render());
		click("GUI/attack_units_panel/end_battle_btn");
		click(DIALOG + "AlertDialog(Clone)/ok_btn");
		see(DIALOG + "WinDialog(Clone)/title: win_dialog_title_lose");
		click(DIALOG + "WinDialog(Clone)/ok_btn");
		Assert.True(Host.run_until(() => Config.mode == StageMode.MODE_BUILDER && Host.home_base_loaded, 20), TextScreen.render());
	}

	// level pve5 (a friend's, unlocked with a bot) has a gun turret: it hits the gunners, a healing scroll heals them
	[Fact]
	public void a_healing_scroll_heals_the_units_around_the_cell_tapped()
	{
		open_map();
		click(MAP + "panel/PveDialogItem(Clone)/show_btn");
		if (Host.run_until(() => Host.find(DIALOG + "OpenMapReqeustDialog(Clone)/buy_btn") != null || Host.find(MAP + "attack") != null, 10)
			&& Host.find(DIALOG + "OpenMapReqeustDialog(Clone)/buy_btn") != null)
			click(DIALOG + "OpenMapReqeustDialog(Clone)/buy_btn");
		click(MAP + "attack");
		see("field: HumanGunTurret #4 at 16,21 level 1 hp 400/400");
		deploy(new[] { 12, 22 }, new[] { 12, 23 });
		var hurt = new Regex(@"HumanGunner unit at \d+,\d+ hp ([1-9]\d|1[01]\d)/120");
		Assert.True(Host.run_until(() => hurt.IsMatch(TextScreen.render()), 15), TextScreen.render());
		var scrolls = ItemsManager.count_by_id(2004);
		// the scroll's cell arms the scroll tool; a tap near the gunners casts its aura there
		click("GUI/attack_units_panel/grid/3");
		Assert.IsType<MScrollTool>(Config.field.tool);
		Host.tap_cell(14, 23);
		see("FloatTextWorld(Clone)/label: +20", 5);
		Assert.Equal(scrolls - 1, ItemsManager.count_by_id(2004));
		Assert.True(Host.run_until(() => (int)account.items.Cast<Newtonsoft.Json.Linq.JObject>().First(i => (int)i["item_id"] == 2004)["count"] == scrolls - 1, 15));
		end_and_return_home(DestructionManager.percents >= 50 ? "win_dialog_title_win" : "win_dialog_title_lose");
	}

	// a battle ends by itself (Scene.end_attack_user): when every building has fallen (100 %, three stars), or when
	// its time (player_attack_time, 300 s) runs out
	[Fact]
	public void a_battle_ends_by_itself_at_full_destruction_or_when_its_time_runs_out()
	{
		open_map();
		click(MAP + "panel/PveDialogItem(Clone)#2/show_btn");
		click(MAP + "attack");
		see("field: HumanStorage #2 at 19,25 level 1 hp 500/500");
		var cells = Enumerable.Range(20, 10).SelectMany(y => new[] { new[] { 12, y }, new[] { 37, y } }).ToArray();
		deploy(cells);
		Assert.True(Host.run_until(() => destruction == 100, 60), TextScreen.render());
		Assert.Equal(3, DestructionManager.stars);
		// the level's first three stars drop a chest (try_drop: an ancient hero scroll), then WinDialog
		var scrolls = ItemsManager.count_by_id(2001);
		win_dialog_and_home("win_dialog_title_win");
		Assert.True(opened_box);
		Assert.Equal(scrolls + 1, ItemsManager.count_by_id(2001));
		Assert.True(Host.run_until(() => (int)account.pve.First(l => (int)l["level_id"] == 4)["stars"] == 3, 15), account.pve.ToString());
		// (the level as at the start again, for the other tests: no stars, its money)
		var pve4 = account.pve.Cast<Newtonsoft.Json.Linq.JObject>().First(l => (int)l["level_id"] == 4);
		pve4["stars"] = 0;
		pve4["completed"] = 0;
		pve4["money"] = 1500;
		relogin();
		Assert.Equal(scrolls + 1, ItemsManager.count_by_id(2001));
		// a PvP battle with one gunner: the time runs out before he has taken a storage
		open_map();
		click(MAP + "find_user");
		see("field: HumanStorage #2 at 24,19 level 1 hp 500/500");
		var battles = account.battles.Count;
		deploy(new[] { 23, 15 });
		Assert.True(Host.run_until(() => Config.mode == StageMode.MODE_PVP_BATTLE, 10), TextScreen.render());
		// the battle's clock runs on the wall clock (server_time, 300 s a battle): the time left is cut to a second
		Assert.True(Config.current_user.attack_time > SharedConfig.player_attack_time - 10);
		Config.current_user.attack_time = 1;
		see(DIALOG + "WinDialog(Clone)/title: win_dialog_title_lose");
		Assert.True(destruction < 50);
		Assert.True(Host.run_until(() => account.battles.Count == battles + 1, 10));
		Assert.Equal("attack", account.battles.Last().type);
		click(DIALOG + "WinDialog(Clone)/ok_btn");
		Assert.True(Host.run_until(() => Config.mode == StageMode.MODE_BUILDER && Host.home_base_loaded, 20), TextScreen.render());
	}

	static int searches(GameServer.Server server)
	{
		return server.log.Count(c => c == "get_random_user" || c == "get_fake_pvp_user");
	}

	[Fact]
	public void a_pvp_search_shows_an_opponent_next_costs_money_and_the_battle_is_kept_with_its_replay()
	{
		var money = (long)Config.app_user.money;
		var kept = (long)account.user["money"];
		// while the PvP branch quest runs the search gives a bot (fake PvP), else another player
		var quest = QuestManager.get_quest_by_id(3064);
		var fake = quest.started && !quest.can_complete && !quest.complited;
		open_map();
		click(MAP + "find_user");
		Assert.True(Host.run_until(() => Config.mode == StageMode.MODE_PVP_PREVIEW && Config.current_user.user_id != Config.app_user.user_id && Host.home_base_loaded, 10), TextScreen.render());
		Assert.Equal(fake ? "get_fake_pvp_user" : "get_random_user", game.server.log.Last(c => c == "get_random_user" || c == "get_fake_pvp_user"));
		Assert.Equal(fake, Config.current_user.is_fake_user);
		var first = Config.current_user.name;
		see("GUI/attack_player_panel/player_name: " + first);
		Assert.Equal(money - 10, (long)Config.app_user.money);
		// the next opponent, for the search's cost again
		click("GUI/attack_rb_panel/next_user_btn");
		Assert.True(Host.run_until(() => Config.current_user.name != first && Host.home_base_loaded, 10), TextScreen.render());
		Assert.Equal("get_random_user", game.server.log.Last(c => c == "get_random_user" || c == "get_fake_pvp_user"));
		see("field: HumanStorage #2 at 24,19 level 1 hp 500/500");
		Assert.Equal(money - 20, (long)Config.app_user.money);
		var opponent = Config.current_user.user_id;
		deploy(new[] { 23, 15 }, new[] { 24, 15 }, new[] { 25, 15 }, new[] { 23, 34 }, new[] { 24, 34 }, new[] { 25, 34 });
		// the first unit starts the attack (start_attack)
		Assert.True(Host.run_until(() => Config.mode == StageMode.MODE_PVP_BATTLE, 10), TextScreen.render());
		Assert.True(Host.run_until(() => destruction >= 50, 40), TextScreen.render());
		var loot = Mathf.RoundToInt(AttackManager.Instance.stolen_loot);
		end_and_return_home("win_dialog_title_win");
		// the searches paid, the loot counted (and at home a PvP quest the win completes may give its reward)
		Assert.Equal(kept - 20 + loot, (long)account.user["money"]);
		Assert.True((long)Config.app_user.money >= kept - 20 + loot, TextScreen.render());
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
		see("field: HumanHg #1 at 24,24 level 1 hp");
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
		var money = (long)account.user["money"];
		relogin_with("money", 5);
		try
		{
			// (a quest's reward the client gives itself after the login may come on top: the client's money then as well)
			Host.run_for(2);
			Config.app_user.money = 5;
			var count = searches(game.server);
			open_map();
			click(MAP + "find_user");
			see(DIALOG + "NoMoneyDialog(Clone)");
			Assert.Equal(StageMode.MODE_BUILDER, Config.mode);
			Host.run_for(1.5f);
			Assert.Equal(count, searches(game.server));
			click(DIALOG + "NoMoneyDialog(Clone)/close_btn");
			click(MAP + "close_btn");
		}
		finally { relogin_with("money", money); }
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
		var count = searches(game.server);
		relogin_with("shield_time", DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3600);
		try
		{
			Assert.True(Host.run_until(() => Config.app_user.shield_time > 0, 5), TextScreen.render());
			open_map();
			click(MAP + "find_user");
			see(DIALOG + "AlertDialog(Clone)/title: shield_down_dialog_title");
			Host.run_for(1.5f);
			Assert.Equal(count, searches(game.server));
			click(DIALOG + "AlertDialog(Clone)/ok_btn");
			Assert.True(Host.run_until(() => searches(game.server) == count + 1, 10), TextScreen.render());
			see("field: HumanHg #1 at 24,24 level 1 hp");
			click("GUI/attack_units_panel/end_battle_btn");
			Assert.True(Host.run_until(() => Config.mode == StageMode.MODE_BUILDER && Host.home_base_loaded, 20), TextScreen.render());
		}
		finally { relogin_with("shield_time", 0); }
	}

	[Fact]
	public void an_attack_drops_the_shield()
	{
		relogin_with("shield_time", DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3600);
		try
		{
			Assert.True(Host.run_until(() => Config.app_user.shield_time > 0, 5), TextScreen.render());
			open_map();
			click(MAP + "find_user");
			click(DIALOG + "AlertDialog(Clone)/ok_btn");
			see("field: HumanHg #1 at 24,24 level 1 hp");
			// the first unit starts the attack (start_attack): the server drops the shield
			deploy(new[] { 23, 15 });
			Assert.True(Host.run_until(() => (long)account.user["shield_time"] == 0, 10), TextScreen.render());
			end_and_return_home("win_dialog_title_lose");
			// the end's answer carries the user: no shield
			Assert.True(Config.app_user.shield_time <= 0, TextScreen.render());
		}
		finally { relogin_with("shield_time", 0); }
	}

	// tanks (their priorities in data/objects.json: defence, then any) go for the defences first, then for the rest:
	// deployed north of the headquarters, they pass it for the gun turret
	[Fact]
	public void tanks_go_for_the_defences_first_then_for_the_rest()
	{
		var tanks = account.items.Cast<Newtonsoft.Json.Linq.JObject>().First(i => (int)i["item_id"] == 1102);
		if ((int)tanks["count"] < 2)
		{
			tanks["count"] = 2;
			relogin();
		}
		// level pve5 (unlocked with the bot, as above) has a gun turret
		open_map();
		click(MAP + "panel/PveDialogItem(Clone)/show_btn");
		if (Host.run_until(() => Host.find(DIALOG + "OpenMapReqeustDialog(Clone)/buy_btn") != null || Host.find(MAP + "attack") != null, 10)
			&& Host.find(DIALOG + "OpenMapReqeustDialog(Clone)/buy_btn") != null)
			click(DIALOG + "OpenMapReqeustDialog(Clone)/buy_btn");
		click(MAP + "attack");
		see("field: HumanGunTurret #4 at 16,21 level 1 hp 400/400");
		Host.run_for(2);
		click("GUI/attack_units_panel/grid/2/use_btn");
		Host.tap_cell(26, 17);
		Host.tap_cell(27, 17);
		see("HumanTank unit at");
		Assert.True(Host.run_until(() => !TextScreen.render().Contains("HumanGunTurret #4"), 40), TextScreen.render());
		Assert.Contains("HumanHg #1 at 24,24 level 1 hp 2000/2000", TextScreen.render());
		Assert.Contains("HumanStorage #3 at 29,25 level 1 hp 500/500", TextScreen.render());
		// then the rest: the headquarters, nearest to them
		var hit = new Regex(@"HumanHg #1 at 24,24 level 1 hp 1\d\d\d/2000");
		Assert.True(Host.run_until(() => hit.IsMatch(TextScreen.render()), 20), TextScreen.render());
		click("GUI/attack_units_panel/end_battle_btn");
		click(DIALOG + "AlertDialog(Clone)/ok_btn");
		see(DIALOG + "WinDialog(Clone)/damage_value: 25%");
		win_dialog_and_home(destruction >= 50 ? "win_dialog_title_win" : "win_dialog_title_lose");
	}

	// level pve4: the rage scroll (countless, on its cooldown) bought off for gold, then cast: its aura (RageScrollSkill)
	// doubles the gunners' attack rate; the cooldown starts again, on the server too
	[Fact]
	public void a_rage_scroll_bought_off_its_cooldown_speeds_up_the_units_around_the_cell_tapped()
	{
		open_map();
		click(MAP + "panel/PveDialogItem(Clone)#2/show_btn");
		click(MAP + "attack");
		see("field: HumanStorage #2 at 19,25 level 1 hp 500/500");
		deploy(new[] { 12, 25 });
		if (ScrollManager.Instance.cooldown_active(3))
		{
			click("GUI/attack_units_panel/grid/4/remove_cooldown_bt");
			click(DIALOG + "GoldActionDialog(Clone)/button");
			see("GUI/attack_units_panel/grid/4/lock_text: 0s");
		}
		click("GUI/attack_units_panel/grid/4");
		Assert.IsType<MScrollTool>(Config.field.tool);
		Host.tap_cell(13, 25);
		Assert.True(Host.run_until(() => Config.object_manager.all_units().Cast<UnitBase>().Any(u => u is HumanGunner && u.attributes.attack_rate.value == 2), 5), TextScreen.render());
		// the cast's use_item starts the cooldown when the request queue processes it (TurboProcessor.process_local_use_item)
		Assert.True(Host.run_until(() => ScrollManager.Instance.cooldown_active(3), 5));
		Assert.True(Host.run_until(() => account.sections["items_cooldown"]["3"] != null && (long)account.sections["items_cooldown"]["3"]["end_time"] > DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 500, 15));
		end_and_return_home(DestructionManager.percents >= 50 ? "win_dialog_title_win" : "win_dialog_title_lose");
	}

	// an opponent's headquarters destroyed in a PvP battle drops a relic (items_drop_config's destroy_hq_bld_chance 100,
	// its rarity_level1: an ancient hero scroll): the loot chest before WinDialog, the scroll at home and on the server
	[Fact]
	public void a_headquarters_destroyed_in_pvp_drops_a_relic()
	{
		var scrolls = account.items.Cast<Newtonsoft.Json.Linq.JObject>().First(i => (int)i["item_id"] == 2001);
		var (count, money) = ((int)scrolls["count"], (long)account.user["money"]);
		try
		{
			open_map();
			click(MAP + "find_user");
			see("field: HumanHg #1 at 24,24 level 1 hp");
			deploy(new[] { 23, 15 }, new[] { 24, 15 }, new[] { 25, 15 }, new[] { 23, 34 }, new[] { 24, 34 }, new[] { 25, 34 });
			// the game's time passes: the units take the headquarters in about 70 s
			for (var i = 0; i < 30 && TextScreen.render().Contains("field: HumanHg #1"); i++) Host.pass_time(5);
			opened_box = false;
			win_dialog_and_home("win_dialog_title_win");
			Assert.True(opened_box);
			Assert.Equal(count + 1, (int)scrolls["count"]);
			Assert.Equal(count + 1, ItemsManager.count_by_id(2001));
		}
		// the loot fills the storages: the money as it was, for the other tests
		finally { relogin_with("money", money); }
	}
}

[CollectionDefinition("battle_clan")]
public class BattleClanCollection : ICollectionFixture<ClanFixture> { }

// Battle jobs of a player in a clan (the Iron Wolves of data/, joined as the clan area does): the clan hall's
// donated units in a battle, the training attack on a clan mate's base.
[Collection("battle_clan")]
public class BattleClanTests
{
	const string DIALOG = "GUI/dialog_container/";
	readonly ClanFixture game;

	public BattleClanTests(ClanFixture game)
	{
		this.game = game;
		Assert.True(Host.run_until(() => Config.mode == StageMode.MODE_BUILDER && Host.home_base_loaded && !Host.dialog_shown, 20), TextScreen.render());
		// an army of 20 for the attack map, the hero's tutorials seen (as in BattleTests): the server's state, by a relogin
		var hero_tutorials = SharedConfig.tutorial_heal_hero_flag | SharedConfig.tutorial_lvl_up_hero_flag | SharedConfig.tutorial_hero_control_flag;
		if (ItemsManager.count_by_id(1101) < 26 || (Config.app_user.tutorial_flag & hero_tutorials) != hero_tutorials)
		{
			account.items.Cast<Newtonsoft.Json.Linq.JObject>().First(i => (int)i["item_id"] == 1101)["count"] = 40;
			account.user["tutorial_flag"] = (int)account.user["tutorial_flag"] | hero_tutorials;
			relogin();
		}
		ClanSteps.join_iron_wolves();
	}

	GameServer.Server.Account account { get { return game.server.account_of(Config.app_user.user_id); } }

	void relogin()
	{
		var logins = game.server.log.Count(c => c == "login");
		Config.scene.relogin();
		Assert.True(Host.run_until(() => game.server.log.Count(c => c == "login") > logins && Host.home_base_loaded && !Host.dialog_shown, 20), TextScreen.render());
	}

	void end_and_return_home()
	{
		click("GUI/attack_units_panel/end_battle_btn");
		click(DIALOG + "AlertDialog(Clone)/ok_btn");
		click(DIALOG + "WinDialog(Clone)/ok_btn");
		Assert.True(Host.run_until(() => Config.mode == StageMode.MODE_BUILDER && Host.home_base_loaded, 20), TextScreen.render());
	}

	[Fact]
	public void the_clan_halls_donated_units_join_a_battle()
	{
		// a call for help, answered by Rook of data/ with a gunner
		ClanSteps.open_clan_hall_menu();
		ClanSteps.click(ClanSteps.MENU + "call_help_btn");
		ClanSteps.click(DIALOG + "ClanHelpInputDialog(Clone)/send_btn");
		Assert.True(Host.run_until(() => Config.app_user.ClanUser.donate_data.Count > 0, 10), TextScreen.render());
		click("GUI/bottom_right_panel/btn_attack");
		click(DIALOG + "AttackDialog(Clone)/panel/PveDialogItem(Clone)#2/show_btn");
		click(DIALOG + "AttackDialog(Clone)/attack");
		see("field: HumanStorage #2 at 19,25 level 1 hp 500/500");
		Host.run_for(2);
		// the clan's cell (AttackClanItem) arms the clan attack tool; a tap drops the hall's units there
		see("GUI/attack_units_panel/grid/999/count: 1x");
		click("GUI/attack_units_panel/grid/999/use_btn");
		Assert.IsType<ClanAttackTool>(Config.field.tool);
		Host.tap_cell(12, 25);
		see("field: HumanGunner unit at");
		Assert.Equal(StageMode.MODE_PVE_BATTLE, Config.mode);
		Assert.Empty(Config.app_user.ClanUser.donate_data);
		Assert.DoesNotContain("grid/999", TextScreen.render());
		end_and_return_home();
		// the server has emptied the hall too (use_clan_attack): a new login brings none
		relogin();
		Assert.Empty(Config.app_user.ClanUser.donate_data);
	}

	[Fact]
	public void a_clan_mates_base_offers_the_training_attack()
	{
		var units = ItemsManager.count_by_id(1101);
		// Rook, a clan mate, from the battle log's pop-up: his base in view mode
		click("GUI/bottom_right_panel/btn_log");
		click(DIALOG + "InboxDialog(Clone)/tabs_btns_1");
		click(DIALOG + "InboxDialog(Clone)/defence_log_panel/grid/*/btn_show_popup");
		click("GUI/user_popup/buttons_0");
		see("field: HumanHg #101001 at 24,24 level 1 hp");
		click("GUI/attack_rb_panel/training_btn");
		// the first time, the training's hint comes first; its ok starts the training
		if (Host.run_until(() => Host.find(DIALOG + "NotifyDialog(Clone)/ok_btn") != null, 2)) click(DIALOG + "NotifyDialog(Clone)/ok_btn");
		Assert.True(Host.run_until(() => game.server.log.Contains("training_attack") && Host.home_base_loaded && Config.mode == StageMode.MODE_FRIEND_TRAINING, 10), TextScreen.render());
		see("field: HumanStorage #2 at 24,19 level 1 hp 500/500");
		Host.run_for(2);
		click("GUI/attack_units_panel/grid/1/use_btn");
		foreach (var x in new[] { 23, 24, 25 }) { Host.tap_cell(x, 15); Host.run_for(0.1f); }
		see("HumanGunner unit at");
		Assert.True(Host.run_until(() => Regex.IsMatch(TextScreen.render(), @"HumanStorage #2 at 24,19 level 1 hp [1-4]\d\d/500"), 20), TextScreen.render());
		click("GUI/attack_units_panel/end_battle_btn");
		click(DIALOG + "AlertDialog(Clone)/ok_btn");
		see(DIALOG + "WinDialog(Clone)/training_label: training_dialog_text");
		click(DIALOG + "WinDialog(Clone)/ok_btn");
		Assert.True(Host.run_until(() => Config.mode == StageMode.MODE_BUILDER && Host.home_base_loaded, 20), TextScreen.render());
		Assert.Contains("end_training_attack", game.server.log);
		// the units used come back; the server keeps the training with its replay, no loot
		Assert.Equal(units, ItemsManager.count_by_id(1101));
		Assert.Equal("training", account.battles.Last().type);
		Assert.Equal(0, account.battles.Last().stolen);
		Assert.NotNull(account.battles.Last().replay);
	}
}
