using System;
using System.Linq;
using UnityEngine;
using Xunit;

[CollectionDefinition("quests")]
public class QuestCollection : ICollectionFixture<GameFixture> { }

// Quest jobs: branch quests from the quest panel, achievements, daily quests.
[Collection("quests")]
public class QuestTests
{
	const string ACHIEVEMENTS = "GUI/dialog_container/QuestListDialog(Clone)";
	const string DAILY = "GUI/dialog_container/DailyQuestsDialog(Clone)";

	readonly GameFixture game;

	public QuestTests(GameFixture game)
	{
		this.game = game;
		// each test starts at the home base (the code's own relogin if a test left it elsewhere)
		if (!Host.run_until(() => Config.mode == StageMode.MODE_BUILDER && Host.home_base_loaded, 5)) Config.scene.relogin();
		Assert.True(Host.run_until(() => Config.mode == StageMode.MODE_BUILDER && Host.home_base_loaded, 20), TextScreen.render());
	}

	static bool screen_has(string text)
	{
		return TextScreen.render().Contains(text);
	}

	static void click(string path)
	{
		Assert.True(Host.run_until(() => Host.find(path) != null, 5), "no " + path + "\n" + TextScreen.render());
		Host.click(path);
		Host.run_for(0.3f);
	}

	static void close_dialogs()
	{
		Config.gui_manager.close_all_dialogs();
		Host.run_for(0.3f);
	}

	[Fact]
	public void a_branch_quest_is_started_from_the_quest_panel_counted_when_its_turret_is_built_and_its_reward_taken()
	{
		Assert.True(game.loaded, TextScreen.render());
		close_dialogs();
		var quest = QuestManager.get_quest_by_id(3101);
		Assert.True(quest.started);
		click("GUI/quest_panel/grid/*/button@Build a turret");
		Assert.Contains("QuestDialog(Clone)/counter_label: 0/1", TextScreen.render());
		// on_start: QuestManager.start_help opens the building shop on the goal's turret
		click("GUI/dialog_container/QuestDialog(Clone)/start_btn");
		click("GUI/dialog_container/BuildsShopDialog(Clone)/grid_items_container/turret1/buy_btn");
		click("GUI/game_container/BuyBuildingMenu(Clone)/accept");
		var money = (long)Config.app_user.money;
		// the turret is built in its few seconds; the goal counts it and the reward is taken
		Assert.True(Host.run_until(() => quest.finished, 10), TextScreen.render());
		Assert.Equal(money + 300, (long)Config.app_user.money);
		// the chain goes on with its next quest
		Assert.True(Host.run_until(() => Host.find("GUI/quest_panel/grid/*/counter@Build two turrets") != null, 5), TextScreen.render());
		Assert.True(Host.run_until(() => Host.find("GUI/quest_panel/grid/*/counter@Build two turrets").GetComponents<UILabel>()[0].text == "1/2", 5), TextScreen.render());
	}

	// a quest's start event starts its task for a player short of the tutorial's end (tutorial_finish clear; the
	// start's player has it and sees none): the pvp branch quest's Task6 walks him to it in the quest panel
	[Fact]
	public void the_pvp_quests_task_walks_a_new_player_to_it()
	{
		var account = game.server.account_of(Config.app_user.user_id);
		account.user["tutorial_flag"] = (int)account.user["tutorial_flag"] & ~SharedConfig.tutorial_finish;
		// nor has he started a quest yet (the server keeps the quests the client started; once it has its last commands)
		Config.request_queue.flush(true);
		Assert.True(Host.run_until(() => Config.request_queue.get_command_count("flush") == 0, 5));
		account.quests.Clear();
		try
		{
			Config.scene.relogin();
			Assert.True(Host.run_until(() => screen_has("NotifyDialog(Clone)/text: Here are your quests. Open this one."), 20), TextScreen.render());
			Assert.IsType<Task6>(TutorialManager.current_task);
			click("GUI/quest_panel/grid/*/button@Buy gold");
			Assert.Null(TutorialManager.current_task);
			Assert.True(screen_has("QuestDialog(Clone)"), TextScreen.render());
		}
		finally
		{
			// the client's flag too: a later quest's task would start for him (the next test's home base)
			account.user["tutorial_flag"] = (int)account.user["tutorial_flag"] | SharedConfig.tutorial_finish;
			Config.scene.relogin();
		}
	}

	[Fact]
	public void an_achievements_reward_is_taken_once_from_the_achievements_list()
	{
		close_dialogs();
		var achievement = QuestManager.get_quest_by_id(3201);
		// the headquarters the player has counts at once
		Assert.True(Host.run_until(() => achievement.can_get_reward || achievement.finished, 5));
		if (achievement.finished) return;
		click("GUI/shop_panel/btn_achievments");
		Assert.Contains(ACHIEVEMENTS + "/items_container/0/title: Headquarters", TextScreen.render());
		Assert.Contains(ACHIEVEMENTS + "/completed_quest_number: 1/1", TextScreen.render());
		// nobody is signed in to the platform's achievements, so the list has no button to them
		Assert.DoesNotContain("go_to_achievments", TextScreen.render());
		var gold = (long)Config.app_user.gold;
		click(ACHIEVEMENTS + "/items_container/0/get_reward_btn");
		Assert.True(Host.run_until(() => achievement.finished, 5), TextScreen.render());
		Assert.Equal(gold + 5, (long)Config.app_user.gold);
		Assert.DoesNotContain("get_reward_btn", TextScreen.render());
		// a second reward of the same quest is dropped by the client's own check
		achievement.get_reward();
		Host.run_for(0.5f);
		Assert.Equal(gold + 5, (long)Config.app_user.gold);
		close_dialogs();
	}

	[Fact]
	public void a_daily_quest_is_won_in_a_pvp_battle_and_its_chain_reward_claimed()
	{
		close_dialogs();
		// the new player of the start has no daily quests yet
		Assert.False(QuestManager.is_daily_quests_active);
		// a player registered two days ago
		Environment.SetEnvironmentVariable("GAME_SERVER_PLAYER_DAYS", "2");
		try
		{
			Config.scene.relogin();
			Assert.True(Host.run_until(() => Host.home_base_loaded && QuestManager.is_daily_quests_active, 20), TextScreen.render());
		}
		finally { Environment.SetEnvironmentVariable("GAME_SERVER_PLAYER_DAYS", null); }
		close_dialogs();
		// the HUD button opens the dialog: DailyQuestsSubManager has started the chain's quest
		click("GUI/bottom_right_panel/btn_daily_quests/button");
		Assert.True(Host.run_until(() => screen_has(DAILY + "/description_panel/title: Victory"), 5), TextScreen.render());
		Assert.Contains(DAILY + "/description_panel/completed_counter_label: 0/1", TextScreen.render());
		Assert.Contains("DailyQuestChainItem(Clone)/reward_label: 10", TextScreen.render());
		// the chain's reward waits for its quest: a claim now takes nothing
		var gold = (long)Config.app_user.gold;
		click(DAILY + "/quests_grid/DailyQuestChainItem(Clone)/btn_claim_reward");
		Host.run_for(0.5f);
		Assert.Equal(gold, (long)Config.app_user.gold);
		close_dialogs();
		// a won PvP battle (another player's base: the next opponent of a search) counts its goal
		click("GUI/bottom_right_panel/btn_attack");
		click("GUI/dialog_container/AttackDialog(Clone)/find_user");
		Assert.True(Host.run_until(() => Config.mode == StageMode.MODE_PVP_PREVIEW && Host.home_base_loaded, 10), TextScreen.render());
		click("GUI/attack_rb_panel/next_user_btn");
		Host.run_for(4);
		click("GUI/attack_units_panel/grid/1/use_btn");
		foreach (var x in new[] { 23, 24, 25 }) { Host.tap_cell(x, 15); Host.tap_cell(x, 34); Host.run_for(0.1f); }
		Assert.True(Host.run_until(() => DestructionManager.percents >= 50, 40), TextScreen.render());
		click("GUI/attack_units_panel/end_battle_btn");
		click("GUI/dialog_container/AlertDialog(Clone)/ok_btn");
		// a destroyed building drops a relic one time in 100 (destroy_generic_bld_chance 0): its chest comes first
		const string BOX = "GUI/dialog_container/OpenBoxDialog(Clone)/open_btn";
		for (var i = 0; i < 2 && Host.run_until(() => Host.find(BOX) != null || Host.find("GUI/dialog_container/WinDialog(Clone)/ok_btn") != null, 10) && Host.find(BOX) != null; i++)
			{ click(BOX); Host.run_for(4); }
		click("GUI/dialog_container/WinDialog(Clone)/ok_btn");
		Assert.True(Host.run_until(() => Config.mode == StageMode.MODE_BUILDER && Host.home_base_loaded, 20), TextScreen.render());
		Assert.True(Host.run_until(() => screen_has("GUI/bottom_right_panel/btn_daily_quests/progress: 100%"), 5), TextScreen.render());
		// the hero the battle gave experience to offers his new level (HeroLvlUpTask over the HeroInfoDialog) a few seconds later
		if (Host.run_until(() => Host.find("GUI/dialog_container/HeroInfoDialog(Clone)/close_btn") != null, 8))
			click("GUI/dialog_container/HeroInfoDialog(Clone)/close_btn");
		close_dialogs();
		// the chain's reward: claim_quest_chain_reward, gold +10, then the chain is rewarded
		click("GUI/bottom_right_panel/btn_daily_quests/button");
		click(DAILY + "/quests_grid/DailyQuestChainItem(Clone)/btn_claim_reward");
		Assert.True(Host.run_until(() => (long)Config.app_user.gold == gold + 10, 5), TextScreen.render());
		Assert.True(Host.run_until(() => screen_has("DailyQuestChainItem(Clone)/reward_label: daily_quests_dialog_already_rewarded"), 5), TextScreen.render());
		close_dialogs();
	}

	// the server keeps the quests as the client sends them: after a restart the done "Buy gold" (the free tutorial
	// pack bought from its dialog) is handed back done, and its reward is not paid again
	[Fact]
	public void a_done_quest_stays_done_over_a_restart_and_its_reward_is_paid_once()
	{
		close_dialogs();
		var quest = QuestManager.get_quest_by_id(3065);
		if (!quest.finished)
		{
			// the gold shop lists the free pack while the quest runs
			click("GUI/resources_panel/buy_resource2");
			click("GUI/dialog_container/GoldsShopDialog(Clone)/grid_items_container/gold_2147483597/buy_btn");
			Assert.True(Host.run_until(() => quest.finished, 5), TextScreen.render());
		}
		var gold = (long)Config.app_user.gold;
		var logins = game.server.log.Count(c => c == "login");
		// the error dialog's refresh, after its report has carried the client's last commands: the game starts again
		Config.request_queue.flush(true);
		Assert.True(Host.run_until(() => Config.request_queue.get_command_count("flush") == 0, 5));
		socialapi.DORDAVIOSocApi.reload_game();
		Assert.True(Host.run_until(() => game.server.log.Count(c => c == "login") > logins && Host.home_base_loaded && Config.request_queue.get_command_count("login") == 0, 30), TextScreen.render());
		Assert.True(QuestManager.get_quest_by_id(3065).finished);
		// the quests the login brings start nothing that completes it again
		Host.run_for(2);
		Assert.Equal(gold, (long)Config.app_user.gold);
	}

	// a quest done while it waits for a slot is paid when a slot frees, and that slot stays free for the next quest
	[Fact]
	public void a_quest_done_while_it_waits_is_paid_and_leaves_its_slot_free()
	{
		var account = game.server.account_of(Config.app_user.user_id);
		// the quests as the client has them now, given back to the server at the end
		var before = new Newtonsoft.Json.Linq.JArray(QuestsList.quests_list.Select(q => QuestManager.get_quest_by_id(q.class_id))
			.Where(q => q != null && q.started && !q.IsDailyQuest).Select(q => Newtonsoft.Json.Linq.JObject.FromObject(q.to_json_data())));
		// the login's quests: "Third map" (pve3, which the player has won) in a slot, "Upgrade the camp" done while it
		// waits, the rest finished
		// (the goals' counts at 0: a goal's count outlives the login's new quests)
		account.quests = Newtonsoft.Json.Linq.JArray.Parse("[{id:3066,complited:0,c1:0},{id:3104,complited:0,c1:0},{id:3065,complited:0,c1:0},{id:3103,complited:1,c1:0},"
			+ "{id:3015,complited:2,c1:0},{id:3050,complited:2,c1:0},{id:3064,complited:2,c1:0},{id:3001,complited:2,c1:0},{id:3101,complited:2,c1:0},{id:3102,complited:2,c1:0}]");
		try
		{
			Config.scene.relogin();
			Assert.True(Host.run_until(() => Config.mode == StageMode.MODE_BUILDER && Host.home_base_loaded && screen_has("title: Third map"), 20), TextScreen.render());
			// the attack map loads the PvE progress: "Third map" counts the won level and is paid, its slot frees, and the
			// waiting quest is paid (the login has made the quests anew)
			click("GUI/bottom_right_panel/btn_attack");
			click("GUI/dialog_container/AttackDialog(Clone)/close_btn");
			Assert.True(Host.run_until(() => QuestManager.get_quest_by_id(3104).finished && QuestManager.get_quest_by_id(3103).finished, 10), TextScreen.render());
			Host.run_for(2);
			Assert.DoesNotContain("title: Upgrade the camp", TextScreen.render());
			Assert.DoesNotContain("title: Third map", TextScreen.render());
			Assert.Contains("title: Buy gold", TextScreen.render());
		}
		finally
		{
			account.quests = before;
			close_dialogs();
			Config.scene.relogin();
			Assert.True(Host.run_until(() => Host.home_base_loaded && screen_has("title: Buy gold"), 20), TextScreen.render());
		}
	}

	// a quest done before a restart but not yet paid (a PvP win, the restart on its WinDialog) is paid once at the
	// login that shows it, and its slot is left free
	[Fact]
	public void a_quest_done_before_a_restart_is_paid_at_the_login_and_leaves_its_slot()
	{
		var account = game.server.account_of(Config.app_user.user_id);
		var before = new Newtonsoft.Json.Linq.JArray(QuestsList.quests_list.Select(q => QuestManager.get_quest_by_id(q.class_id))
			.Where(q => q != null && q.started && !q.IsDailyQuest).Select(q => Newtonsoft.Json.Linq.JObject.FromObject(q.to_json_data())));
		Config.request_queue.flush(true);
		Assert.True(Host.run_until(() => Config.request_queue.get_command_count("flush") == 0, 5));
		var money = (long)Config.app_user.money;
		var logins = game.server.log.Count(c => c == "login");
		// "Win a battle" completed (1/1) but not paid, after "Link an account" in the panel; the others finished
		account.quests = Newtonsoft.Json.Linq.JArray.Parse("[{id:3066,complited:0,c1:0},{id:3001,complited:1,c1:1},{id:3065,complited:2,c1:1},{id:3015,complited:2,c1:0},"
			+ "{id:3050,complited:2,c1:0},{id:3064,complited:2,c1:0},{id:3101,complited:2,c1:0},{id:3102,complited:2,c1:0},{id:3103,complited:2,c1:0},{id:3104,complited:2,c1:0}]");
		try
		{
			Config.scene.relogin();
			Assert.True(Host.run_until(() => game.server.log.Count(c => c == "login") > logins && Host.home_base_loaded && QuestManager.get_quest_by_id(3001).finished, 20), TextScreen.render());
			Host.run_for(2);
			Assert.DoesNotContain("title: Win a battle", TextScreen.render());
			Assert.Equal(money + 100, (long)Config.app_user.money);
		}
		finally
		{
			account.quests = before;
			close_dialogs();
			logins = game.server.log.Count(c => c == "login");
			Config.scene.relogin();
			Assert.True(Host.run_until(() => game.server.log.Count(c => c == "login") > logins && Host.home_base_loaded, 20), TextScreen.render());
		}
	}
}
