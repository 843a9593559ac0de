/*
 * Drives the started game through its shops and its server-configured events, checking gold,
 * money, shields, premium time and items on the client's user against the commands the test server
 * logs. Tests that share a collection share one running program, so each constructor closes
 * whatever dialogs an earlier test left open, and commands are checked only after a log mark taken
 * before the action. Each derived fixture sets server environment variables in a field
 * initializer, which runs before GameFixture's constructor starts the program, and clears them in
 * its own constructor body, so later starts in the process do not inherit them. The relics offer's
 * second test builds on the first one's purchase, running it itself when the purchase's counter is
 * unset.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[CollectionDefinition("shop")]
public class ShopCollection : ICollectionFixture<GameFixture> { }

// Shop jobs: gold for real money (billing answers unpaid), resources, a shield and a premium account for gold.
[Collection("shop")]
public class ShopTests
{
	const string GOLDS = "GUI/dialog_container/GoldsShopDialog(Clone)/grid_items_container/";
	const string BUY = "GUI/dialog_container/BuyDialog(Clone)/buy_btn";
	readonly GameFixture game;

	/// <summary>
	/// Asserts that the program loaded, then closes the dialogs a previous test in the same program
	/// may have left open; the 0.2 seconds of frames let the closing take effect before the test
	/// clicks.
	/// </summary>
	public ShopTests(GameFixture game)
	{
		this.game = game;
		Assert.True(game.loaded, TextScreen.render());
		Config.gui_manager.close_all_dialogs();
		Host.run_for(0.2f);
	}

	/// <summary>
	/// Fails with the missing path and the rendered screen; the 0.3 seconds after the click give a
	/// newly opened dialog the frames it needs to wire its buttons before the next click.
	/// </summary>
	static void click(string path)
	{
		Assert.True(Host.click(path), "no " + path + " on\n" + TextScreen.render());
		Host.run_for(0.3f);
	}

	/// <summary>
	/// `after` is a log length taken before the action: with 12 entries at the mark, Skip(12) looks
	/// only at the 13th command onward, so the same command from an earlier test in this program
	/// does not count.
	/// </summary>
	bool server_got(string command, int after)
	{
		lock (game.server.log) return game.server.log.Skip(after).Contains(command);
	}

	/// <summary>
	/// The mark for server_got, read under the same lock on the log list.
	/// </summary>
	int log_count
	{
		get { lock (game.server.log) return game.server.log.Count; }
	}

	[Fact]
	public void a_gold_purchase_is_cancelled_by_the_store_and_the_gold_stays()
	{
		var gold = (int)Config.app_user.gold;
		var sent = log_count;
		click("GUI/resources_panel/buy_resource2");
		click(GOLDS + "gold_2147483147/buy_btn");
		// The store cancels the purchase, so a transaction is created and failed but never sent
		// for verification.
		Assert.True(Host.run_until(() => server_got("fail_transaction", sent), 5), TextScreen.render());
		Assert.True(server_got("create_transaction", sent));
		Assert.False(server_got("verify_purchase", sent));
		// The extra half second gives any late gold update time to arrive, so the equality below
		// shows that none came.
		Host.run_for(0.5f);
		Assert.Equal(gold, (int)Config.app_user.gold);
	}

	[Fact]
	public void a_paid_store_purchase_is_not_granted_by_the_server()
	{
		var gold = (int)Config.app_user.gold;
		var sent = log_count;
		// The flag is static and shared by every later test in the process, so the finally resets
		// it even when the wait below fails.
		GoogleIAB.testPurchasesSucceed = true;
		try
		{
			click("GUI/resources_panel/buy_resource2");
			click(GOLDS + "gold_2147483147/buy_btn");
			Assert.True(Host.run_until(() => TextScreen.render().Contains("reward_google_purchase_error_dialog_text"), 10), TextScreen.render());
		}
		finally { GoogleIAB.testPurchasesSucceed = false; }
		// Here the purchase does reach verify_purchase, yet the test server answers with the error
		// dialog and the gold stays as it was.
		Assert.True(server_got("verify_purchase", sent));
		Assert.Equal(gold, (int)Config.app_user.gold);
	}

	[Fact]
	public void resources_are_bought_with_gold()
	{
		var gold = (int)Config.app_user.gold;
		var money = (long)Config.app_user.money;
		click("GUI/resources_panel/buy_resource2");
		Assert.Contains(GOLDS + "money_0005/cost: 50", TextScreen.render());
		click(GOLDS + "money_0005/buy_btn");
		click(BUY);
		// The 500 money for 50 gold is applied to the user at once; the panel's resource2 text
		// follows a little later, hence the wait: 200 gold before shows "resource2: 150".
		Assert.Equal(money + 500, (long)Config.app_user.money);
		Assert.Equal(gold - 50, (int)Config.app_user.gold);
		Assert.True(Host.run_until(() => TextScreen.render().Contains("resource2: " + (gold - 50)), 5), TextScreen.render());
	}

	[Fact]
	public void a_shield_is_bought_with_gold_and_shown_in_the_top_panel()
	{
		var gold = (int)Config.app_user.gold;
		var sent = log_count;
		click("GUI/top_panel/buy_shield");
		click("GUI/dialog_container/ShieldShopDialog(Clone)/grid_items_container/ShieldDialogItem(Clone)/buy_btn");
		click(BUY);
		// Both conditions are awaited together: the command alone can arrive before the client's
		// shield_time is set.
		Assert.True(Host.run_until(() => server_got("buy_shield", sent) && Config.app_user.shield_time > 0, 5), TextScreen.render());
		Host.run_for(0.5f);
		Assert.Equal(gold - 10, (int)Config.app_user.gold);
		Assert.True(Config.app_user.shield_time > 3500);
		Assert.DoesNotContain("GUI/top_panel/shield: No shield", TextScreen.render());
	}

	[Fact]
	public void a_premium_account_is_bought_with_gold_and_shown_in_the_top_panel()
	{
		var gold = (int)Config.app_user.gold;
		click("GUI/top_panel/buy_premium");
		// the day's account among the shop's three: the item whose title it is
		var title = TextScreen.render().Split('\n').First(l => l.EndsWith("/title: premium_1_name")).Trim();
		click(title.Substring(0, title.LastIndexOf("/title")) + "/buy_btn");
		click(BUY);
		Assert.Equal(gold - 20, (int)Config.app_user.gold);
		var screen = TextScreen.render();
		Assert.Contains("AlertDialog(Clone)/title: " + LanguageManager.get_key("premium_bought_title"), screen);
		Assert.DoesNotContain("GUI/top_panel/premium_value: No premium", screen);
	}

	[Fact]
	public void too_little_gold_opens_the_no_gold_dialog_which_leads_to_the_gold_shop()
	{
		var gold = (int)Config.app_user.gold;
		var money = (long)Config.app_user.money;
		click("GUI/resources_panel/buy_resource2");
		// This pack is expected to cost more than the account's gold: the no-gold dialog opens and
		// neither gold nor money changes.
		click(GOLDS + "money_0050/buy_btn");
		click(BUY);
		Assert.Contains("NoGoldDialog(Clone)/title", TextScreen.render());
		Assert.Equal(gold, (int)Config.app_user.gold);
		Assert.Equal(money, (long)Config.app_user.money);
		// The no-gold dialog's buy button leads to the gold shop, shown by a real-money pack's
		// button.
		click("GUI/dialog_container/NoGoldDialog(Clone)/buy_btn");
		Assert.Contains(GOLDS + "gold_2147483147/buy_btn", TextScreen.render());
	}
}

// The server runs every action of data/actions.json (setting GAME_SERVER_ACTIONS=all) for this program's login.
public class EventsFixture : GameFixture
{
	// a derived class's field initializers run before the base constructor starts the program
	readonly bool actions_set = set_actions("all");
	/// <summary>
	/// The body runs after the base constructor has started the program, so removing the variable
	/// here affects only later starts.
	/// </summary>
	public EventsFixture() { set_actions(null); }

	/// <summary>
	/// Returns a bool only so that it can be called from a field initializer; null removes the
	/// variable.
	/// </summary>
	static bool set_actions(string value)
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_ACTIONS", value);
		return value != null;
	}
}

[CollectionDefinition("events")]
public class EventsCollection : ICollectionFixture<EventsFixture> { }

// Events jobs: the server-configured actions, listed in EventsDialog, each one's view and what it leads to.
[Collection("events")]
public class EventsTests
{
	const string EVENTS = "GUI/dialog_container/EventsDialog(Clone)/";
	const string BUY = "GUI/dialog_container/BuyDialog(Clone)/buy_btn";
	readonly EventsFixture game;

	public EventsTests(EventsFixture game)
	{
		this.game = game;
		Assert.True(game.loaded, TextScreen.render());
		// the actions' own dialogs open over the home base after the login; the premium proposal's needs a second
		Host.run_for(1.5f);
		Config.gui_manager.close_all_dialogs();
		Host.run_for(0.2f);
	}

	static void click(string path)
	{
		Assert.True(Host.click(path), "no " + path + " on\n" + TextScreen.render());
		Host.run_for(0.3f);
	}

	// the events button of the resources panel, then the event of that id in the list
	static string open_event(int id)
	{
		click("GUI/resources_panel/btn_events");
		click(EVENTS + "grid/" + id + "/select_btn");
		return TextScreen.render();
	}

	bool server_got(string command, int after)
	{
		lock (game.server.log) return game.server.log.Skip(after).Contains(command);
	}

	int log_count
	{
		get { lock (game.server.log) return game.server.log.Count; }
	}

	// the premium proposal starts on a refresh of the actions once the player is a second old
	// (update_premium_proposal_active_time): the next answer, here the keep-alive sync's
	static void wait_for_the_premium_proposal()
	{
		Host.run_for(1f);
		Config.request_queue.add_queued_command("sync");
		// (or has ended: bought from)
		Assert.True(Host.run_until(() => Singleton<ActionsManager>.Instance.is_active(6) || Config.app_user.get_counter<int>("premium_proposal_end_time", -1) == 0, 5));
		// The proposal's own dialog may open with the answer, so dialogs are closed after a short
		// wait.
		Host.run_for(0.3f);
		Config.gui_manager.close_all_dialogs();
	}

	[Fact]
	public void the_events_dialog_lists_the_configured_events_and_opens_each_ones_view()
	{
		var views = new[] {
			(1, "SpecialOffersEventItem"), (2, "HotDiscountsEventItem"), (3, "ShopMonitorEventItem"), (4, "MegaActionItem"),
			(5, "WorkerEventItem"), (6, "PremiumProposalEventItem"), (8, "BlitzkriegEventItem"), (9, "TreasurePyramidEventItem"),
			(11, "AncientHeroEventItem"), (14, "AlliesEventItem"), (15, "HeroWeekEventItem"), (16, "RelicAbundanceEventItem"),
			(17, "TempInstabilityEventItem") };
		wait_for_the_premium_proposal();
		click("GUI/resources_panel/btn_events");
		foreach (var (id, view) in views)
		{
			// a premium bought from the proposal, the pyramid's pack, the ancient hero's scrolls bought: those end (their tests below)
			if (!Singleton<ActionsManager>.Instance.is_active(id) && (id == 6 || id == 9 || id == 11)) continue;
			click(EVENTS + "grid/" + id + "/select_btn");
			Assert.Contains(EVENTS + "events_grid/" + view + "(Clone)/event_name", TextScreen.render());
		}
		// the ones with a dialog of their own are not listed
		foreach (var id in new[] { 7, 10, 12, 13 })
			Assert.DoesNotContain(EVENTS + "grid/" + id + "/", TextScreen.render());
	}

	[Fact]
	public void an_offers_gold_pack_goes_to_the_store_which_answers_unpaid()
	{
		var gold = (int)Config.app_user.gold;
		foreach (var (id, button) in new[] { (1, "SpecialOffersEventItem(Clone)/buy_gold_bt/buy_btn"), (2, "HotDiscountsEventItem(Clone)/buy_gold_bt"),
			(3, "ShopMonitorEventItem(Clone)/buy_gold_bt"), (5, "WorkerEventItem(Clone)/buy_gold_bt") })
		{
			// A new mark for each pack, so each one's fail_transaction is found on its own and not
			// in the previous pack's commands.
			var sent = log_count;
			open_event(id);
			click(EVENTS + "events_grid/" + button);
			Assert.True(Host.run_until(() => server_got("fail_transaction", sent), 5), button);
			Assert.True(server_got("create_transaction", sent));
			Config.gui_manager.close_all_dialogs();
		}
		// All four packs go to the store and come back unpaid, so the gold is unchanged at the
		// end.
		Assert.Equal(gold, (int)Config.app_user.gold);
	}

	[Fact]
	public void the_premium_proposal_sells_a_premium_account_at_its_price()
	{
		wait_for_the_premium_proposal();
		var gold = (int)Config.app_user.gold;
		open_event(6);
		click(EVENTS + "events_grid/PremiumProposalEventItem(Clone)/buy_btns_0");
		click(BUY);
		// The proposal's price is 18 gold, against 20 for the premium shop's item of the same
		// title.
		Assert.Equal(gold - 18, (int)Config.app_user.gold);
		Assert.Contains("AlertDialog(Clone)/title: " + LanguageManager.get_key("premium_bought_title"), TextScreen.render());
		Assert.DoesNotContain("GUI/top_panel/premium_value: No premium", TextScreen.render());
	}

	[Fact]
	public void a_blitzkrieg_step_gives_its_reward_once()
	{
		var gold = (int)Config.app_user.gold;
		open_event(8);
		Assert.Contains("BlitzkriegEventItem(Clone)/buttons_0/button", TextScreen.render());
		click(EVENTS + "events_grid/BlitzkriegEventItem(Clone)/buttons_0/button");
		Assert.Equal(gold + 10, (int)Config.app_user.gold);
		// The step is recorded in the user's counter, which is what keeps the reward from being
		// given again.
		Assert.Equal("step_1", Config.app_user.get_counter<string>("blitzkrieg_rewards"));
	}

	[Fact]
	public void the_ancient_hero_offer_sells_its_scrolls_for_gold_and_ends()
	{
		var gold = (int)Config.app_user.gold;
		open_event(11);
		click(EVENTS + "events_grid/AncientHeroEventItem(Clone)/buy_scroll_bt");
		Assert.True(Host.run_until(() => (int)Config.app_user.gold == gold - 10, 3), TextScreen.render());
		// The half second lets the action's end reach ActionsManager before is_active is read.
		Host.run_for(0.5f);
		Assert.False(Singleton<ActionsManager>.Instance.is_active(11));
	}

	[Fact]
	public void the_treasure_pyramid_sells_its_relic_pack_and_ends()
	{
		var gold = (int)Config.app_user.gold;
		open_event(9);
		click(EVENTS + "events_grid/TreasurePyramidEventItem(Clone)/buy_btn");
		Assert.True(Host.run_until(() => (int)Config.app_user.gold == gold - 20, 3), TextScreen.render());
		Assert.False(Singleton<ActionsManager>.Instance.is_active(9));
	}

	[Fact]
	public void the_allies_event_leads_to_the_gold_shop()
	{
		open_event(14);
		click(EVENTS + "events_grid/AlliesEventItem(Clone)/buy_gold_bt");
		Assert.Contains("GoldsShopDialog(Clone)/title", TextScreen.render());
	}
}

// St. Nicholas' gift and the mobile-app promo only (GAME_SERVER_ACTIONS=st_nikolay,mobile_action)
public class EventDialogsFixture : GameFixture
{
	readonly bool actions_set = set_actions("st_nikolay,mobile_action");
	public EventDialogsFixture() { set_actions(null); }

	static bool set_actions(string value)
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_ACTIONS", value);
		return value != null;
	}
}

[CollectionDefinition("event dialogs")]
public class EventDialogsCollection : ICollectionFixture<EventDialogsFixture> { }

// The actions that open a dialog of their own after the login: St. Nicholas' gift, the mobile-app promo.
[Collection("event dialogs")]
public class EventDialogsTests
{
	readonly EventDialogsFixture game;

	public EventDialogsTests(EventDialogsFixture game)
	{
		this.game = game;
	}

	[Fact]
	public void st_nicholas_gift_and_the_mobile_app_promo_open_over_the_home_base()
	{
		Assert.True(game.loaded, TextScreen.render());
		var gold = (int)Config.app_user.gold;
		// the promo opens on the first refresh of the actions (once a week), over the gift's reward
		// (an EventsDialog of an earlier program in this process's static ActionsManager may open over it)
		Assert.True(Host.run_until(() => TextScreen.render().Contains("MobileActionDialog(Clone)/go_android_btn") || !Host.click("GUI/dialog_container/EventsDialog(Clone)/close_btn") && false, 10), TextScreen.render());
		var old = Console.Out;
		var log = new StringWriter();
		// Console output is captured only around the click, to read the OpenURL line; the finally
		// restores the previous writer even if the click throws.
		Console.SetOut(TextWriter.Synchronized(log));
		try { Host.click("GUI/dialog_container/MobileActionDialog(Clone)/go_android_btn"); Host.run_for(0.3f); }
		finally { Console.SetOut(old); }
		Assert.Contains("OpenURL: " + SharedConfig.android_game_url, log.ToString());
		Assert.True(Host.run_until(() => TextScreen.render().Contains("RewardDialog(Clone)/title: st_nikolay_reward_title"), 5), TextScreen.render());
		Assert.True(Host.click("GUI/dialog_container/RewardDialog(Clone)/ok_btn"));
		// The reward's 50 gold is awaited together with the server's reward command.
		Assert.True(Host.run_until(() => game.server.log.Contains("reward_st_nikolay_action") && (int)Config.app_user.gold == gold + 50, 5), TextScreen.render());
	}
}

// The premium account gift, for a player registered a day before (GAME_SERVER_ACTIONS=premium_account, GAME_SERVER_PLAYER_DAYS=1).
public class PremiumGiftFixture : GameFixture
{
	readonly bool actions_set = set_env(true);
	public PremiumGiftFixture() { set_env(false); }

	static bool set_env(bool on)
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_ACTIONS", on ? "premium_account" : null);
		Environment.SetEnvironmentVariable("GAME_SERVER_PLAYER_DAYS", on ? "1" : null);
		return on;
	}
}

[CollectionDefinition("premium gift")]
public class PremiumGiftCollection : ICollectionFixture<PremiumGiftFixture> { }

[Collection("premium gift")]
public class PremiumGiftTests
{
	readonly PremiumGiftFixture game;

	public PremiumGiftTests(PremiumGiftFixture game)
	{
		this.game = game;
	}

	[Fact]
	public void the_premium_account_gift_gives_a_day_of_premium_on_closing_its_reward()
	{
		Assert.True(game.loaded, TextScreen.render());
		Assert.True(Host.run_until(() => TextScreen.render().Contains("RewardDialog(Clone)/title: premium_account_name"), 5), TextScreen.render());
		Assert.True(Host.click("GUI/dialog_container/RewardDialog(Clone)/ok_btn"));
		// 86000 seconds lies just under a day, leaving room for the time that passes between the
		// grant and this check.
		Assert.True(Host.run_until(() => (int)Config.app_user.premium_time > Config.scene.server_time + 86000, 5), TextScreen.render());
		Assert.DoesNotContain("GUI/top_panel/premium_value: No premium", TextScreen.render());
	}
}

// Familiarity with relics (GAME_SERVER_ACTIONS=familiarity_with_relics).
public class RelicsOfferFixture : GameFixture
{
	readonly bool actions_set = set_env(true);
	public RelicsOfferFixture() { set_env(false); }

	static bool set_env(bool on)
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_ACTIONS", on ? "familiarity_with_relics" : null);
		return on;
	}
}

[CollectionDefinition("relics offer")]
public class RelicsOfferCollection : ICollectionFixture<RelicsOfferFixture> { }

[Collection("relics offer")]
public class RelicsOfferTests
{
	readonly RelicsOfferFixture game;

	public RelicsOfferTests(RelicsOfferFixture game)
	{
		this.game = game;
	}

	[Fact]
	public void the_relics_offer_sells_its_relic_and_ends()
	{
		Assert.True(game.loaded, TextScreen.render());
		// its dialog opens on a refresh of the actions: the next answer after the login
		Assert.True(Host.run_until(() => TextScreen.render().Contains("FamiliarityWithRelicsActionDialog(Clone)/take_btn"), 10), TextScreen.render());
		var gold = (int)Config.app_user.gold;
		// The count of item 2004 before the take, for the one-item increase checked below.
		var scrolls = ItemsManager.count_by_id(2004);
		Assert.True(Host.click("GUI/dialog_container/FamiliarityWithRelicsActionDialog(Clone)/take_btn"));
		Assert.True(Host.run_until(() => ItemsManager.count_by_id(2004) == scrolls + 1, 5), TextScreen.render());
		Assert.Equal(gold - 3, (int)Config.app_user.gold);
		// The offer's action, id 10, ends once bought; the next test relies on this.
		Assert.False(Singleton<ActionsManager>.Instance.is_active(10));
	}

	// the relic bought from the offer: after a restart (its login sending the offer again) the offer stays used, the gold
	// spent (xunit runs a class's tests in the order of their ids: this one after the purchase's)
	[Fact]
	public void the_relics_offer_stays_used_over_a_restart()
	{
		// Run alone, the test has no purchase to build on, so it makes one first.
		if (!Config.app_user.get_counter<bool>("familiarity_with_relics_used", false)) the_relics_offer_sells_its_relic_and_ends();
		var gold = (int)Config.app_user.gold;
		// the purchase has reached the server (flush)
		Assert.True(Host.run_until(() => (long)game.server.account_of(Config.app_user.user_id).user["gold"] == gold, 5));
		// Logins are counted before the restart, so the wait below sees a new login rather than
		// the one the fixture started with.
		var logins = game.server.log.Count(c => c == "login");
		// Set again so the new login sends the offer once more; cleared in the finally even if the
		// restart times out.
		Environment.SetEnvironmentVariable("GAME_SERVER_ACTIONS", "familiarity_with_relics");
		try
		{
			Config.scene.restart_game();
			Assert.True(Host.run_until(() => game.server.log.Count(c => c == "login") > logins && Host.home_base_loaded, 60), TextScreen.render());
		}
		finally { Environment.SetEnvironmentVariable("GAME_SERVER_ACTIONS", null); }
		// Six seconds cover the refresh of the actions after the login, on which the offer's
		// dialog opened in the first test.
		Host.run_for(6f);
		Assert.DoesNotContain("FamiliarityWithRelicsActionDialog(Clone)", TextScreen.render());
		Assert.False(Singleton<ActionsManager>.Instance.is_active(10));
		Assert.Equal(gold, (int)Config.app_user.gold);
	}
}
