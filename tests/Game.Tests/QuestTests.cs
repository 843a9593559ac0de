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
	public void a_player_registered_days_ago_gets_a_daily_quest_whose_chain_reward_waits_for_it()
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
		// DailyQuestsSubManager starts the chain's quest and shows the dialog by itself
		Assert.True(Host.run_until(() => screen_has(DAILY + "/description_panel/title: Victory"), 10), TextScreen.render());
		Assert.Contains(DAILY + "/description_panel/completed_counter_label: 0/1", TextScreen.render());
		Assert.Contains("DailyQuestChainItem(Clone)/reward_label: 10", TextScreen.render());
		click(DAILY + "/quests_grid/DailyQuestChainItem(Clone)/grid/DailyQuestItem(Clone)/button");
		Assert.Contains("SimpleQuestDescription(Clone)/description: Win 1 battle(s) against other players", TextScreen.render());
		// the chain's reward waits for its quest: a claim now takes nothing
		var gold = (long)Config.app_user.gold;
		click(DAILY + "/quests_grid/DailyQuestChainItem(Clone)/btn_claim_reward");
		Host.run_for(0.5f);
		Assert.Equal(gold, (long)Config.app_user.gold);
		close_dialogs();
		Assert.Contains("GUI/bottom_right_panel/btn_daily_quests/progress: 0%", TextScreen.render());
		// the HUD button opens the same dialog again
		click("GUI/bottom_right_panel/btn_daily_quests/button");
		Assert.True(Host.run_until(() => screen_has(DAILY + "/description_panel/title: Victory"), 5), TextScreen.render());
		close_dialogs();
	}
}
