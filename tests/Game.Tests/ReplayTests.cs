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
	const string ROW = LOG + "defence_log_panel/grid/*/";
	readonly GameFixture game;

	public ReplayTests(GameFixture game)
	{
		this.game = game;
	}

	static bool shows(string text, float seconds = 5)
	{
		return Host.run_until(() => TextScreen.render().Contains(text), seconds);
	}

	// from the home base with no dialog open, the battle log's defence tab
	static void open_defences()
	{
		Host.run_until(() => Config.mode == StageMode.MODE_BUILDER && Host.home_base_loaded, 10);
		Config.gui_manager.close_all_dialogs();
		Host.run_for(0.2f);
		Assert.True(Host.click("GUI/bottom_right_panel/btn_log"));
		Assert.True(shows(LOG + "tabs_btns1"), TextScreen.render());
		Assert.True(Host.click(LOG + "tabs_btns1"));
		Assert.True(shows("defence_log_panel/grid/"), TextScreen.render());
	}

	[Fact]
	public void a_new_defence_from_the_data_shows_the_report_at_the_start()
	{
		Assert.Contains("NewBattleDialog(Clone)/items_container/NewBattleDialogItem(Clone)/attacker_name: Rook", game.start_screen);
		Assert.Contains("NewBattleDialogItem(Clone)/destroy_percent: 50%", game.start_screen);
		Assert.Contains("NewBattleDialogItem(Clone)/essence: [ff0000]-300", game.start_screen);
		Assert.Single(AttackListManager.all_defences().Cast<AttackListItemBase>(), a => a.display_name == "Rook" && a.HasReplay);
	}

	[Fact]
	public void the_battle_log_lists_the_defence_with_its_attacker_and_units()
	{
		open_defences();
		var screen = TextScreen.render();
		Assert.Contains("/attacker_name: Rook", screen);
		Assert.Contains("/status: Defeat", screen);
		Assert.Contains("/attacker_units/CampUnits(Clone)/count: x5", screen);
		Assert.True(Host.find(ROW + "btn_replay") != null && Host.find(ROW + "btn_revenge") != null, screen);
		Config.gui_manager.close_all_dialogs();
	}

	[Fact]
	public void the_attacker_s_base_is_visited_from_the_log_and_left()
	{
		open_defences();
		Assert.True(Host.click(ROW + "btn_show_popup"));
		Assert.True(shows("GUI/user_popup/buttons0/text: Visit"), TextScreen.render());
		Assert.True(Host.click("GUI/user_popup/buttons0"));
		Assert.True(shows("attack_player_panel/player_name: Rook", 10), TextScreen.render());
		Assert.True(Host.run_until(() => Config.field._id_to_object.ContainsKey(101001) && !Config.field.is_loading, 5));
		Assert.Equal(StageMode.MODE_USER_VIEW, Config.mode);
		Assert.True(Config.current_user.is_view_user);

		Assert.True(Host.click("GUI/attack_units_panel/end_battle_btn"));
		Assert.True(Host.run_until(() => Config.mode == StageMode.MODE_BUILDER && Host.home_base_loaded && Config.field._id_to_object.ContainsKey(1), 10), TextScreen.render());
		Assert.Contains("return_home", game.server.log);
	}
}
