using System.Linq;
using UnityEngine;
using Xunit;

[CollectionDefinition("replay")]
public class ReplayCollection : ICollectionFixture<GameFixture> { }

// The battle log, the defence report, revenge, replays and visits, on one started program.
[Collection("replay")]
public class ReplayTests
{
	const string LOG = "GUI/dialog_container/InboxDialog(Clone)/";
	const string HERO = "GUI/dialog_container/HeroInfoDialog(Clone)/";
	public const string ROW = LOG + "defence_log_panel/grid/*/";
	readonly GameFixture game;

	public ReplayTests(GameFixture game)
	{
		this.game = game;
	}

	public static bool shows(string text, float seconds = 5)
	{
		return Host.run_until(() => TextScreen.render().Contains(text), seconds);
	}

	// a button of a dialog, once the dialog has started (its buttons are wired on its first frame)
	static void click_when_shown(string path)
	{
		Assert.True(Host.run_until(() => Host.find(path) != null, 10), TextScreen.render());
		Host.run_for(0.3f);
		Assert.True(Host.click(path));
	}

	// from the home base with no dialog open, the battle log's defence tab
	public static void open_defences()
	{
		// a test that stopped elsewhere leaves the next one at home
		if (Config.mode != StageMode.MODE_BUILDER) Config.scene.return_home();
		Assert.True(Host.run_until(() => Config.mode == StageMode.MODE_BUILDER && Host.home_base_loaded, 15), TextScreen.render());
		Config.gui_manager.close_all_dialogs();
		Host.run_for(0.2f);
		Assert.True(Host.click("GUI/bottom_right_panel/btn_log"));
		// the tab buttons are wired when the dialog starts, on its first frame
		Assert.True(shows(LOG + "tabs_btns_1/text: Defence"), TextScreen.render());
		Assert.True(Host.click(LOG + "tabs_btns_1"));
		Assert.True(shows("defence_log_panel/grid/"), TextScreen.render());
	}

	[Fact]
	public void a_new_defence_from_the_data_shows_the_report_at_the_start()
	{
		Assert.Contains("NewBattleDialog(Clone)/items_container/NewBattleDialogItem(Clone)/attacker_name: Rook", game.start_screen);
		Assert.Contains("NewBattleDialogItem(Clone)/destroy_percent: 10%", game.start_screen);
		Assert.Contains("NewBattleDialogItem(Clone)/essence: [ff0000]-0", game.start_screen);
		Assert.Single(AttackListManager.all_defences().Cast<AttackListItemBase>(), a => a.display_name == "Rook" && a.HasReplay);
	}

	[Fact]
	public void the_battle_log_lists_the_defence_with_its_attacker_and_units()
	{
		open_defences();
		var screen = TextScreen.render();
		Assert.Contains("/attacker_name: Rook", screen);
		Assert.Contains("/status: Victory", screen);
		Assert.Contains("/attacker_units/CampUnits(Clone)/count: x5", screen);
		Assert.True(Host.find(ROW + "btn_replay") != null, screen);
		Config.gui_manager.close_all_dialogs();
	}

	[Fact]
	public void the_attacker_s_base_is_visited_from_the_log_and_left()
	{
		open_defences();
		Assert.True(Host.click(ROW + "btn_show_popup"));
		Assert.True(shows("GUI/user_popup/buttons_0/text: Visit"), TextScreen.render());
		Assert.True(Host.click("GUI/user_popup/buttons_0"));
		Assert.True(shows("attack_player_panel/player_name: Rook", 10), TextScreen.render());
		Assert.True(Host.run_until(() => Config.field._id_to_object.ContainsKey(101001) && !Config.field.is_loading, 5));
		Assert.Equal(StageMode.MODE_USER_VIEW, Config.mode);
		Assert.True(Config.current_user.is_view_user);

		Assert.True(Host.click("GUI/attack_units_panel/end_battle_btn"));
		Assert.True(Host.run_until(() => Config.mode == StageMode.MODE_BUILDER && Host.home_base_loaded && Config.field._id_to_object.ContainsKey(1), 10), TextScreen.render());
		Assert.Contains("return_home", game.server.log);
	}

	// the buildings on the field and the attacking units, as the screen's field lines tell them
	static string[] buildings() { return Config.field._id_to_object.Values.Where(o => o.is_building && !o.is_dead).Select(o => o.GetType().Name + " " + o.x + "," + o.y).OrderBy(n => n).ToArray(); }
	static string[] attackers() { return Config.object_manager.all_units().Cast<UnitBase>().Where(u => u.player != 1 && !u.is_dead).Select(u => u.GetType().Name).OrderBy(n => n).ToArray(); }

	[Fact]
	public void the_defence_s_replay_plays_the_raid_on_the_recorded_base_and_home_returns()
	{
		open_defences();
		Assert.True(Host.click(ROW + "btn_replay"));
		Assert.True(Host.run_until(() => Config.mode == StageMode.MODE_REPLAY && attackers().Length == 5, 10), TextScreen.render());
		Assert.Equal(Enumerable.Repeat("HumanGunner", 5), attackers());
		Assert.Contains("HumanCamp 34,20", buildings());
		Assert.Contains("GUI/replay_panel/replay_id: rook_raid", TextScreen.render());
		// the raid destroyed the camp
		Assert.True(Host.run_until(() => !buildings().Contains("HumanCamp 34,20"), 40), TextScreen.render());
		Assert.True(Host.click("GUI/replay_panel/return_home"));
		Assert.True(Host.run_until(() => Config.mode == StageMode.MODE_BUILDER && Host.home_base_loaded && Config.field._id_to_object.ContainsKey(1), 10), TextScreen.render());
	}

	[Fact]
	public void revenge_is_a_battle_that_shows_in_the_log_and_replays_with_its_units_and_destroyed_buildings()
	{
		open_defences();
		Assert.True(Host.click(ROW + "btn_revenge"));
		Assert.True(Host.run_until(() => Config.mode == StageMode.MODE_PVP_PREVIEW && Config.current_user.name == "Rook" && Host.home_base_loaded, 10), TextScreen.render());
		Assert.True(MonoSingleton<AttackManager>.Instance.is_revenging);
		Assert.Contains("revenge_user", game.server.log);
		// the log says so at once (revenge_upd)
		Assert.Single(AttackListManager.all_defences().Cast<AttackListItemBase>(), a => a.Revenged);

		// the battle: five gunners, until the two storages are down
		var before = buildings();
		Assert.True(shows("GUI/attack_units_panel/grid/1/use_btn"), TextScreen.render());
		Host.run_for(2);
		Assert.True(Host.click("GUI/attack_units_panel/grid/1/use_btn"));
		Host.run_for(0.2f);
		foreach (var y in new[] { 22, 24, 26, 28, 30 })
		{
			Host.tap_cell(18, y);
			Host.run_for(0.2f);
		}
		Assert.True(Host.run_until(() => attackers().Length == 5, 5), TextScreen.render());
		Assert.True(Host.run_until(() => buildings().Count(b => b.StartsWith("HumanStorage")) == 0, 90), TextScreen.render());
		var destroyed = before.Except(buildings()).ToArray();
		Assert.True(Host.click("GUI/attack_units_panel/end_battle_btn"));
		click_when_shown("GUI/dialog_container/AlertDialog(Clone)/ok_btn");
		// a loot chest may drop (a building's try_drop): its box is opened before the WinDialog
		const string BOX = "GUI/dialog_container/OpenBoxDialog(Clone)/open_btn";
		if (Host.run_until(() => Host.find(BOX) != null || Host.find("GUI/dialog_container/WinDialog(Clone)/ok_btn") != null, 10) && Host.find(BOX) != null)
		{
			click_when_shown(BOX);
			Host.run_for(4);
			if (Host.find(BOX) != null) click_when_shown(BOX);
		}
		click_when_shown("GUI/dialog_container/WinDialog(Clone)/ok_btn");
		Assert.True(Host.run_until(() => Config.mode == StageMode.MODE_BUILDER && Host.home_base_loaded && Config.field._id_to_object.ContainsKey(1), 15), TextScreen.render());
		// home from a battle, the hero that can rise a level is shown (the game's hero level-up notice): closed
		if (Host.run_until(() => Host.find(HERO + "close_btn") != null, 8)) click_when_shown(HERO + "close_btn");
		Host.run_for(1);

		// the log: the defence revenged, the attack on the attacks' tab
		open_defences();
		Assert.Contains("/revenged_label: Revenged", TextScreen.render());
		Assert.True(Host.click(LOG + "tabs_btns_2"));
		Assert.True(shows("attack_log_panel/grid/"), TextScreen.render());
		Assert.Contains("/attacker_name: Rook", TextScreen.render());
		// (a row is named by the battle's age in seconds)
		Assert.Matches(@"attack_log_panel/grid/\d+/attacker_units/CampUnits\(Clone\)/count: x5", TextScreen.render());

		// its replay: the same units deployed, the same buildings destroyed; at four times the speed
		Assert.True(Host.click(LOG + "attack_log_panel/grid/*/btn_replay"));
		Assert.True(Host.run_until(() => Config.mode == StageMode.MODE_REPLAY && attackers().Length == 5, 10), TextScreen.render());
		Assert.Equal(Enumerable.Repeat("HumanGunner", 5), attackers());
		Assert.Equal(before, buildings());
		Assert.True(Host.click("GUI/replay_panel/replay_speed_btn"));
		Assert.True(Host.click("GUI/replay_panel/replay_speed_btn"));
		Assert.Equal(4f, Time.timeScale);
		Assert.True(Host.run_until(() => destroyed.All(d => !buildings().Contains(d)), 40), TextScreen.render());
		Assert.Equal(before.Except(destroyed), buildings());
		// to its end: the field is cleared and the rewind offered; the rewind plays it again from the start
		Assert.True(Host.run_until(() => MonoSingleton<ReplayManager>.Instance.seconds_left <= 0 && buildings().Length == 0, 40), TextScreen.render());
		Assert.True(Host.click("GUI/replay_panel/replay_btn2"));
		Assert.True(Host.run_until(() => attackers().Length == 5 && buildings().SequenceEqual(before), 10), TextScreen.render());
		Assert.True(Host.click("GUI/replay_panel/return_home"));
		Assert.True(Host.run_until(() => Config.mode == StageMode.MODE_BUILDER && Host.home_base_loaded && Config.field._id_to_object.ContainsKey(1), 10), TextScreen.render());
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void a_replay_is_not_shared_without_a_clan()
	{
		Assert.False(Config.app_user.has_clan);

		open_defences();
		Assert.True(Host.click(ROW + "btn_share"));
		Assert.True(shows("FloatText(Clone)/label: Join a clan to share replays"), TextScreen.render());
		Host.run_for(1);
		Assert.DoesNotContain("share_replay", game.server.log);
		Config.gui_manager.close_all_dialogs();
	}
}

[CollectionDefinition("replay_share")]
public class ReplayShareCollection : ICollectionFixture<GameFixture> { }

// Sharing a replay in a clan: a program of its own, since the clan joined (the attacker's) forbids the revenge
[Collection("replay_share")]
public class ReplayShareTests
{
	readonly GameFixture game;

	public ReplayShareTests(GameFixture game)
	{
		this.game = game;
	}

	[Fact]
	public void a_replay_is_shared_to_the_clan_chat_in_a_clan()
	{
		ClanSteps.join_iron_wolves();
		Assert.True(Config.app_user.has_clan);
		ReplayTests.open_defences();
		Assert.True(Host.click(ReplayTests.ROW + "btn_share"));
		Assert.True(ReplayTests.shows("FloatText(Clone)/label: The replay is shared in the clan chat"), TextScreen.render());
		Assert.Null(Host.find(ReplayTests.ROW + "btn_share"));
		Config.gui_manager.close_all_dialogs();
		Host.run_for(0.3f);
		Assert.True(Host.click("GUI/chat_panel/btn_clan_chat"));
		Assert.True(ReplayTests.shows("сhat_replay_title", 5), TextScreen.render());
		Config.gui_manager.close_all_dialogs();
	}
	[Fact]
	public void a_shielded_player_gets_no_revenge_on_a_clan_mate()
	{
		ClanSteps.join_iron_wolves();
		ReplayTests.open_defences();
		Config.gui_manager.close_all_dialogs();
		foreach (var button in new[] { "top_panel/buy_shield", "dialog_container/ShieldShopDialog(Clone)/grid_items_container/ShieldDialogItem(Clone)/buy_btn", "dialog_container/BuyDialog(Clone)/buy_btn" })
		{
			Host.run_for(0.3f);
			Assert.True(Host.click("GUI/" + button), TextScreen.render());
		}
		Assert.True(Host.run_until(() => Config.app_user.shield_time > 0, 5), TextScreen.render());
		ReplayTests.open_defences();
		Assert.True(Host.click(ReplayTests.ROW + "btn_revenge"));
		Assert.True(ReplayTests.shows("FloatText(Clone)/label: error_cant_attack_user_same_clan"), TextScreen.render());
		Assert.Null(Host.find("GUI/dialog_container/AlertDialog(Clone)"));
	}
}
