using System;
using System.Linq;
using UnityEngine;
using Xunit;

// A new player in the tutorial: the server stand-in's setting TUTORIAL=1, read at the first login.
public class TutorialFixture : GameFixture
{
	// set before GameFixture's constructor starts the program (a field initializer runs first)
	static readonly bool tutorial = set_tutorial();
	readonly bool tutorial_set = tutorial;

	// the first login is over: later starts in this process are plain players again
	public TutorialFixture()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_TUTORIAL", null);
	}

	static bool set_tutorial()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_TUTORIAL", "1");
		return true;
	}
}

[CollectionDefinition("tutorial")]
public class TutorialCollection : ICollectionFixture<TutorialFixture> { }

// The tutorial: TutorialManager's first-run tasks, from WarTask1's scripted battle to Task5's end, then a plain login.
[Collection("tutorial")]
public class TutorialTests
{
	const string NOTIFY = "GUI/dialog_container/NotifyDialog(Clone)";
	const string GOLDS = "GUI/dialog_container/GoldsShopDialog(Clone)/grid_items_container/";

	readonly TutorialFixture game;

	public TutorialTests(TutorialFixture game)
	{
		this.game = game;
	}

	static void prompt(string text, float seconds = 10)
	{
		Assert.True(Host.run_until(() => TextScreen.render().Contains(NOTIFY + "/text: " + text), seconds), TextScreen.render());
	}

	static void click(string path)
	{
		Assert.True(Host.run_until(() => Host.find(path) != null, 5), "no " + path + "\n" + TextScreen.render());
		// a new dialog's buttons are set up in its Start, on the next frames
		Host.run_for(0.3f);
		Host.click(path);
		Host.run_for(0.3f);
	}

	[Fact]
	public void a_tutorial_player_is_walked_from_the_scripted_battle_to_the_chains_end_and_logs_in_again_as_a_plain_player()
	{
		Assert.True(TutorialManager.tutorial_active);
		Assert.True(TutorialManager.is_first_war_task);
		// WarTask1: the prompt, then the scripted battle on the base
		prompt("Commander, the enemy is at our gates! Our troops are landing.");
		click(NOTIFY + "/ok_btn");
		prompt("The enemy is beaten, but our base is in ruins.", 150);
		click(NOTIFY + "/ok_btn");
		prompt("Let us rebuild it. Back to the base!");
		click(NOTIFY + "/ok_btn");
		// back home (return_home): Task1 starts
		prompt("Welcome to your base, Commander.");
		Assert.IsType<Task1>(TutorialManager.current_task);
		click(NOTIFY + "/ok_btn");
		prompt("Open the shop to buy a turret.");
		// the shop button is bound to on_tutorial_shop: the shop holds the gun turret only
		Assert.Equal("on_tutorial_shop", Host.find("GUI/shop_panel/btn_shop").GetComponents<UIButtonMessage>()[0].functionName);
		Assert.Null(Host.find("GUI/shop_panel/btn_achievments"));
		click("GUI/shop_panel/btn_shop");
		Assert.True(Host.run_until(() => Host.find("GUI/dialog_container/BuildsShopDialog(Clone)/grid_items_container/turret1/buy_btn") != null, 5), TextScreen.render());
		Assert.Null(Host.find("GUI/dialog_container/BuildsShopDialog(Clone)/grid_items_container/gauss/buy_btn"));
		click("GUI/dialog_container/BuildsShopDialog(Clone)/grid_items_container/turret1/buy_btn");
		prompt("Place the turret on the marked cells.");
		Assert.IsType<NBuyTool>(Config.field.tool);
		// off the marked cells it is not built (the build is locked to them); back on them it is
		Host.drag_cell(30, 25, 26, 21);
		click("GUI/game_container/BuyBuildingMenu(Clone)/accept");
		Assert.Contains("Can't build here", TextScreen.render());
		Host.drag_cell(26, 21, 30, 25);
		click("GUI/game_container/BuyBuildingMenu(Clone)/accept");
		// its build site: the menu's finish button, the tutorial's gold
		prompt("Finish the construction.");
		click("GUI/object_menu_container/ObjectMenu(Clone)/finish_build_btn");
		// Task2: the camp's defence
		prompt("Tap the camp: its troops defend the base.");
		Assert.IsType<Task2>(TutorialManager.current_task);
		Host.tap_cell(35, 21);
		click("GUI/object_menu_container/ObjectMenu(Clone)/deploy_btn");
		prompt("Choose the shockers and place them on the marked spot.");
		click("GUI/deploy_conteiner/deploy_units_panel/grid/3/use_btn");
		Host.tap_cell(32, 26);
		Host.run_for(0.5f);
		Host.tap_cell(32, 27);
		prompt("Press Done to keep the defence.");
		click("GUI/deploy_conteiner/deploy_right_panel/end_deploy");
		// Task3: raiders at the base
		prompt("Raiders! Our defenders will meet them.");
		Assert.IsType<Task3>(TutorialManager.current_task);
		// the two shockers meet the three raiders (the tutorial's berserkers, 40 hit points each)
		prompt("Well fought! A dropship brings reinforcements.", 30);
		// its landing (the clip's event) rebinds the attack button to on_tutorial_attack: the map of the first level only
		Assert.True(Host.run_until(() => Host.find("GUI/bottom_right_panel/btn_attack") != null, 10), TextScreen.render());
		Assert.Equal("on_tutorial_attack", Host.find("GUI/bottom_right_panel/btn_attack").GetComponents<UIButtonMessage>()[0].functionName);
		click("GUI/bottom_right_panel/btn_attack");
		prompt("Now it is our turn. Choose the first map.");
		click("GUI/dialog_container/AttackDialog(Clone)/panel/PveDialogItem(Clone)#5/show_btn");
		click("GUI/dialog_container/AttackDialog(Clone)/attack");
		// in the battle: the reinforcements' damastors (tag unit6) landed on the marked spot
		prompt("Choose the unit and land it on the marked spot.", 15);
		var damastors = Config.gui_manager.attack_units_panel.get_unit_cell_by_tag("unit6");
		Host.run_for(2);
		click(TextScreen.path(damastors.use_btn.gameObject));
		Host.run_for(1);
		foreach (var cell in new[] { new[] { 16, 23 }, new[] { 16, 24 }, new[] { 17, 23 } })
		{
			Host.tap_cell(cell[0], cell[1]);
			Host.run_for(0.1f);
		}
		Assert.True(Host.run_until(() => Host.find("GUI/dialog_container/WinDialog(Clone)/ok_btn") != null, 90), TextScreen.render());
		Assert.Contains("WinDialog(Clone)/damage_value: 100%", TextScreen.render());
		click("GUI/dialog_container/WinDialog(Clone)/ok_btn");
		// back home (on_return_home): Task4 keeps the defence and sends the player to the shop for a storage
		prompt("Victory! Our defence is kept.", 15);
		Assert.IsType<Task4>(TutorialManager.current_task);
		click(NOTIFY + "/ok_btn");
		prompt("Open the shop to buy a storage.");
		Assert.Equal("on_tutorial_shop2", Host.find("GUI/shop_panel/btn_shop").GetComponents<UIButtonMessage>()[0].functionName);
		click("GUI/shop_panel/btn_shop");
		click("GUI/dialog_container/BuildsShopDialog(Clone)/grid_items_container/storage/buy_btn");
		click("GUI/game_container/BuyBuildingMenu(Clone)/accept");
		// its build site's finish is within the tutorial's gold; the extractor's essence, then a worker
		click("GUI/object_menu_container/ObjectMenu(Clone)/finish_build_btn");
		prompt("The storage keeps our money. Now the essence.");
		click(NOTIFY + "/ok_btn");
		prompt("Tap the extractor's essence to collect it.");
		Host.tap_cell(13, 24);
		prompt("Well done. More workers build faster.");
		click(NOTIFY + "/ok_btn");
		prompt("Tap the worker button to hire one.");
		click("GUI/top_panel/buy_worker");
		// the gold shop of the tutorial: its free gold pack (add_gold), then the worker it pays for
		prompt("Take the tutorial's gold first.");
		var gold = (int)Config.app_user.gold;
		click(GOLDS + "TutorialGoldsShopItem(Clone)/buy_btn");
		Assert.True(Host.run_until(() => (int)Config.app_user.gold == gold + 50, 5), TextScreen.render());
		click(GOLDS + "worker_3/buy_btn");
		click("GUI/dialog_container/BuyDialog(Clone)/buy_btn");
		// Task5: barracks, ten shockers, an attack, the achievement's reward, a name, the quests
		prompt("Now the barracks: open the shop.");
		Assert.IsType<Task5>(TutorialManager.current_task);
		Assert.Equal(3, (int)Config.app_user.max_workers);
		click("GUI/shop_panel/btn_shop");
		click("GUI/dialog_container/BuildsShopDialog(Clone)/grid_items_container/barraks/buy_btn");
		click("GUI/game_container/BuyBuildingMenu(Clone)/accept");
		prompt("The barracks are ready. Tap them.");
		var barracks = Config.field.get_object_buy_item_name("HumanBarraks");
		Host.tap_cell(barracks.x + 1, barracks.y + 1);
		prompt("Train ten shockers.");
		click("GUI/object_menu_container/ObjectMenu(Clone)/train_btn");
		Host.press("GUI/dialog_container/BuyUnitsDialog(Clone)/items_container/UnitCell(Clone)#3", 3);
		click("GUI/dialog_container/BuyUnitsDialog(Clone)/end_btn");
		prompt("Our army is ready, Commander.");
		click(NOTIFY + "/ok_btn");
		prompt("Press Attack to lead it into battle.");
		click("GUI/bottom_right_panel/btn_attack");
		prompt("Choose the map and attack.");
		click("GUI/dialog_container/AttackDialog(Clone)/panel/PveDialogItem(Clone)#4/show_btn");
		Host.run_for(1);
		click("GUI/dialog_container/AttackDialog(Clone)/attack");
		// the shockers (tag unit1), landed by the marked spot, take the second map's base
		Host.run_for(5);
		click(TextScreen.path(Config.gui_manager.attack_units_panel.get_unit_cell_by_tag("unit1").use_btn.gameObject));
		Host.run_for(1);
		foreach (var x in new[] { 17, 18, 19, 20 })
			foreach (var y in new[] { 22, 23, 24 })
			{
				Host.tap_cell(x, y);
				Host.run_for(0.1f);
			}
		Assert.True(Host.run_until(() => Host.find("GUI/dialog_container/WinDialog(Clone)/ok_btn") != null, 90), TextScreen.render());
		click("GUI/dialog_container/WinDialog(Clone)/ok_btn");
		// back home: tutorial_complite, the achievement's gold, a name, the build quest
		prompt("Victory! Take your reward in the achievements.", 15);
		click("GUI/shop_panel/btn_achievments");
		click("GUI/dialog_container/QuestListDialog(Clone)/items_container/0/get_reward_btn");
		prompt("You are a true commander now. Choose your name.");
		click(NOTIFY + "/ok_btn");
		Host.type("GUI/dialog_container/ChangeNameDialog(Clone)/input", "Marshal");
		click("GUI/dialog_container/ChangeNameDialog(Clone)/save_btn");
		prompt("Your quests are here. Open the build quest.");
		click("GUI/quest_panel/grid/*/button@Build a turret");
		// the chain's end (the hero's level-up task may follow it, as after any battle)
		Assert.True(Host.run_until(() => TutorialManager.is_after_tutorial_time, 5), TextScreen.render());
		Assert.Equal(SharedConfig.tutorial_finish, (int)game.server.account_of(Config.app_user.user_id).user["tutorial_flag"] & SharedConfig.tutorial_finish);
		// after the end the attack is a plain player's: the attack map closes, a battle shows its end button and returns home
		if (Host.run_until(() => Host.find("GUI/dialog_container/HeroInfoDialog(Clone)/close_btn") != null, 8))
			click("GUI/dialog_container/HeroInfoDialog(Clone)/close_btn");
		Config.gui_manager.close_all_dialogs();
		// the buttons the tasks took are a plain player's again (the worker's: the third, bought in Task4, is the last)
		foreach (var (button, dialog) in new[] { ("shop_panel/btn_shop", "ShopDialog"), ("shop_panel/btn_inventory", "InventoryWnd"), ("player_panel/btn_tops", "RatingDialog"), ("top_panel/buy_shield", "ShieldShopDialog"), ("top_panel/buy_premium", "PremiumShopDialog") })
		{
			click("GUI/" + button);
			Assert.True(Host.run_until(() => Host.find("GUI/dialog_container/" + dialog + "(Clone)") != null, 5), button + "\n" + TextScreen.render());
			Config.gui_manager.close_all_dialogs();
		}
		click("GUI/top_panel/buy_worker");
		Assert.Contains("FloatText(Clone)/label: max_workres", TextScreen.render());
		click("GUI/bottom_right_panel/btn_attack");
		click("GUI/dialog_container/AttackDialog(Clone)/close_btn");
		Assert.True(Host.run_until(() => Host.find("GUI/dialog_container/AttackDialog(Clone)") == null, 5), TextScreen.render());
		click("GUI/bottom_right_panel/btn_attack");
		click("GUI/dialog_container/AttackDialog(Clone)/panel/PveDialogItem(Clone)#5/show_btn");
		click("GUI/dialog_container/AttackDialog(Clone)/attack");
		click("GUI/attack_units_panel/end_battle_btn");
		Assert.True(Host.run_until(() => Config.mode == StageMode.MODE_BUILDER && Host.home_base_loaded, 20), TextScreen.render());
		// a restart of the run (as the reconnect does; the server keeps the flag): the plain home base, no tutorial
		Config.gui_manager.close_all_dialogs();
		Config.scene.restart_game();
		Assert.True(Host.run_until(() => Host.home_base_loaded && Host.find("GUI/bottom_right_panel/btn_log") != null, 30), TextScreen.render());
		Host.run_for(2);
		Assert.False(TutorialManager.tutorial_active);
		Assert.DoesNotContain(NOTIFY, TextScreen.render());
	}

	// the tutorial's end gives back what its first task hid: a new tester's tutorial skipped after the first prompt
	// (WarTask1 has hidden the screen panel and the log, tournament and daily quests buttons); then the fixture's player again
	[Fact]
	public void the_tutorials_end_shows_the_settings_and_the_buttons_the_first_task_hid()
	{
		var user_id = SettingsManager.user_id;
		var auth_key = SettingsManager.auth_key;
		Environment.SetEnvironmentVariable("GAME_SERVER_TUTORIAL", "1");
		Environment.SetEnvironmentVariable("GAME_SERVER_TESTER", "1");
		try
		{
			Config.scene.new_account();
			Assert.True(Host.run_until(() => Config.app_user.user_id != user_id && Host.home_base_loaded, 60), TextScreen.render());
			prompt("Commander, the enemy is at our gates! Our troops are landing.", 60);
			click(NOTIFY + "/ok_btn");
			Assert.Null(Host.find("GUI/screen_panel/settings"));
			click("GUI/resources_panel/skip_tutorials_bt");
			foreach (var button in new[] { "btn_log", "btn_tournament", "btn_daily_quests/button" })
				Assert.NotNull(Host.find("GUI/bottom_right_panel/" + button));
			click("GUI/screen_panel/settings");
			Assert.Contains("SettingsDialogMobile(Clone)/m_b_dev", TextScreen.render());
		}
		finally
		{
			// back to the fixture's player (in his tutorial while the other test has not run)
			Environment.SetEnvironmentVariable("GAME_SERVER_TESTER", null);
			Config.gui_manager.close_all_dialogs();
			SettingsManager.user_id = user_id;
			SettingsManager.auth_key = auth_key;
			Config.scene.restart_game();
			Host.run_until(() => Host.home_base_loaded && Config.app_user.user_id == user_id, 60);
			Environment.SetEnvironmentVariable("GAME_SERVER_TUTORIAL", null);
		}
	}
}
