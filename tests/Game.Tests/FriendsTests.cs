using System;
using System.Linq;
using Xunit;

// The program started with a signed-in Facebook account (GAME_FACEBOOK_ID): his friends are the players of data/
// with a social id, Kestrel and Moss
public class FacebookFixture : ClanFixture
{
	// set before the start (a field initializer runs before the base constructor), read while the scenes start
	readonly bool signed_in = set(true);

	public FacebookFixture()
	{
		set(false);
	}

	static bool set(bool on)
	{
		Environment.SetEnvironmentVariable("GAME_FACEBOOK_ID", on ? "fb_1" : null);
		return on;
	}
}

[CollectionDefinition("friends")]
public class FriendsCollection : ICollectionFixture<FacebookFixture> { }

// The friends list of the rating, a gift to a friend, a friend's visit and a pick on his extractor
[Collection("friends")]
public class FriendsTests
{
	const string FRIENDS = "GUI/dialog_container/RatingDialog(Clone)*/friends_panel/grid/";
	readonly FacebookFixture game;

	public FriendsTests(FacebookFixture game)
	{
		this.game = game;
	}

	// from the home base, the rating's friends tab and the pop-up of a friend's row
	static void open_friend(string name)
	{
		if (Config.mode != StageMode.MODE_BUILDER) Config.scene.return_home();
		Assert.True(Host.run_until(() => Config.mode == StageMode.MODE_BUILDER && Host.home_base_loaded, 15), TextScreen.render());
		ClanSteps.click("GUI/player_panel/btn_tops");
		ClanSteps.click("GUI/dialog_container/RatingDialog(Clone)*/tabs_btns_0");
		ClanSteps.click(FRIENDS + "*/show_user_popup@" + name);
	}

	static void visit_moss()
	{
		open_friend("Moss");
		ClanSteps.click(ChatTests.popup_button("Visit"));
		ClanSteps.see("attack_player_panel/player_name: Moss", 10);
	}

	[Fact]
	public void the_friends_tab_lists_the_friends_that_load_friends_brings()
	{
		open_friend("Kestrel");
		Assert.Contains("load_friends", game.server.log);
		Assert.True(ClanSteps.on_screen(FRIENDS + "RatingItem(Clone)/player_name: Kestrel"), TextScreen.render());
		Assert.True(ClanSteps.on_screen(FRIENDS + "RatingItem(Clone)/clan_name: Sky Foxes"), TextScreen.render());
		Assert.True(ClanSteps.on_screen(FRIENDS + "RatingItem(Clone)#2/player_name: Moss"), TextScreen.render());
		Assert.DoesNotContain("no_fb_label", TextScreen.render());
	}

	[Fact]
	public void a_gift_to_a_friend_is_sent_once_a_day()
	{
		open_friend("Moss");
		ClanSteps.click(ChatTests.popup_button("friend_popup_make_gift"));
		ClanSteps.click("GUI/dialog_container/DailyGiftsDialog(Clone)/grid_items_container/DailyGiftDialogItem(Clone)/buy_btn");
		Assert.True(Host.run_until(() => game.server.account_of(Config.app_user.user_id).gift_times.ContainsKey("104"), 5));
		Config.gui_manager.close_all_dialogs();
		// Moss has his gift of today; Kestrel can still get the day's second
		open_friend("Moss");
		Assert.DoesNotContain("text: friend_popup_make_gift", TextScreen.render());
		open_friend("Kestrel");
		ClanSteps.see("text: friend_popup_make_gift");
	}

	[Fact]
	public void a_friends_base_is_visited_in_friend_view_with_the_training_button()
	{
		visit_moss();
		Assert.Equal(StageMode.MODE_FRIEND_VIEW, Config.mode);
		ClanSteps.see("GUI/attack_rb_panel/training_btn/text: hud_btn_training");
	}

	[Fact]
	public void a_pick_on_a_friends_extractor_pays_the_friend_pick_reward()
	{
		visit_moss();
		ClanSteps.see("field: HumanExtractor #104002 at 24,19 level 1 stock 500");
		var money = Config.app_user.money;
		Host.tap_cell(25, 20);
		Assert.True(Host.run_until(() => Config.app_user.money == money + 50, 3), TextScreen.render());
		// the pick goes in the next flush: the server keeps it, the next visit offers no pick
		Assert.True(Host.run_until(() => game.server.account_of(Config.app_user.user_id).friend_picks.Contains("104002"), 10));
	}

	// the settings' Facebook button, clicked while the setting names the account the plug-in signs in (kept while the
	// game asks for it: the link's success asks for the friends again)
	public static void with_facebook(string id, Action run)
	{
		Environment.SetEnvironmentVariable("GAME_FACEBOOK_ID", id);
		try { run(); }
		finally { Environment.SetEnvironmentVariable("GAME_FACEBOOK_ID", null); }
	}

	public static void click_facebook_button(int clicks)
	{
		ClanSteps.click("GUI/screen_panel/settings");
		for (var i = 0; i < clicks; i++) ClanSteps.click("GUI/dialog_container/SettingsDialogMobile(Clone)/m_b_fb");
	}

	[Fact]
	public void the_settings_facebook_button_links_the_account_and_the_next_login_carries_it()
	{
		with_facebook("fb_1", () => {
			// the start's session is no link of the server's: the first click signs it out, the second links it
			click_facebook_button(2);
			// at home a first link completes "Link an account", whose RewardDialog stands over the settings
			Host.run_for(1);
			Config.gui_manager.close_all_dialogs(typeof(RewardDialog));
			ClanSteps.see("SettingsDialogMobile(Clone)/m_b_fb: settiong_menu_integration_on");
			Assert.Contains("try_integrate", game.server.log);
			Config.gui_manager.close_all_dialogs();
			Config.scene.relogin();
			Assert.True(Host.run_until(() => Singleton<IntegrationManager>.Instance.is_full_integrated("fb") && Host.home_base_loaded, 15), TextScreen.render());
			// a link made in a friend's view completes it at home
			Assert.True(Host.run_until(() => QuestManager.get_quest_by_id(3066).finished, 5), TextScreen.render());
			Config.gui_manager.close_all_dialogs();
		});
	}

	// the link completes "Link an account" (IntegrationQuest, whose goal targets "fb"): its 10 gold at once, kept over a new login
	[Fact]
	public void the_link_completes_link_an_account_and_pays_its_gold()
	{
		var account = game.server.account_of(Config.app_user.user_id);
		Action relogin = () => {
			Config.gui_manager.close_all_dialogs();
			Config.request_queue.flush(true);
			Assert.True(Host.run_until(() => Config.request_queue.get_command_count("flush") == 0, 5));
			var logins = game.server.log.Count(c => c == "login");
			Config.scene.relogin();
			Assert.True(Host.run_until(() => Host.home_base_loaded && game.server.log.Count(c => c == "login") > logins && Config.request_queue.get_command_count("login") == 0, 15), TextScreen.render());
		};
		with_facebook("fb_1", () => {
			// a player not linked, the quest at 0/1 (whichever test linked first)
			relogin();
			account.integrations = new Newtonsoft.Json.Linq.JObject();
			account.quests = new Newtonsoft.Json.Linq.JArray(account.quests.Where(q => (int)q["id"] != 3066)) { Newtonsoft.Json.Linq.JObject.Parse("{id:3066,complited:0,c1:0}") };
			relogin();
			var gold = (long)Config.app_user.gold;
			click_facebook_button(2);
			ClanSteps.see("RewardDialog(Clone)/title: mobile_action_reward_title");
			Assert.Equal(gold + 10, (long)Config.app_user.gold);
			relogin();
			Assert.True(QuestManager.get_quest_by_id(3066).finished);
			Assert.Equal(gold + 10, (long)Config.app_user.gold);
		});
	}
}

[CollectionDefinition("facebook link")]
public class FacebookLinkCollection : ICollectionFixture<GameFixture> { }

// A Facebook account that another player of data/ holds: its link offers his base, and its accept gives this device his account
[Collection("facebook link")]
public class FacebookLinkTests
{
	const string DIALOG = "GUI/dialog_container/IntegrationChangeDialog(Clone)/";
	readonly GameFixture game;

	public FacebookLinkTests(GameFixture game)
	{
		this.game = game;
	}

	[Fact]
	public void kestrels_account_offers_his_base_and_its_accept_plays_it()
	{
		FriendsTests.with_facebook("fb_103", () => {
			FriendsTests.click_facebook_button(1);
			ClanSteps.see(DIALOG + "base2/title: Kestrel");
		});
		ClanSteps.see(DIALOG + "base2/level_value: 4");
		ClanSteps.click(DIALOG + "accept_btn");
		Assert.True(Host.run_until(() => Config.app_user.user_id == "103" && Host.home_base_loaded, 15), TextScreen.render());
		ClanSteps.see("GUI/player_panel/player_name: Kestrel");
	}
}
