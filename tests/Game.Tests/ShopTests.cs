using System;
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

	public ShopTests(GameFixture game)
	{
		this.game = game;
		Assert.True(game.loaded, TextScreen.render());
		Config.gui_manager.close_all_dialogs();
		Host.run_for(0.2f);
	}

	static void click(string path)
	{
		Assert.True(Host.click(path), "no " + path + " on\n" + TextScreen.render());
		Host.run_for(0.3f);
	}

	bool server_got(string command, int after)
	{
		lock (game.server.log) return game.server.log.Skip(after).Contains(command);
	}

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
		Assert.True(Host.run_until(() => server_got("fail_transaction", sent), 5), TextScreen.render());
		Assert.True(server_got("create_transaction", sent));
		Assert.False(server_got("verify_purchase", sent));
		Host.run_for(0.5f);
		Assert.Equal(gold, (int)Config.app_user.gold);
	}

	[Fact]
	public void a_paid_store_purchase_is_not_granted_by_the_server()
	{
		var gold = (int)Config.app_user.gold;
		var sent = log_count;
		GoogleIAB.testPurchasesSucceed = true;
		try
		{
			click("GUI/resources_panel/buy_resource2");
			click(GOLDS + "gold_2147483147/buy_btn");
			Assert.True(Host.run_until(() => TextScreen.render().Contains("reward_google_purchase_error_dialog_text"), 10), TextScreen.render());
		}
		finally { GoogleIAB.testPurchasesSucceed = false; }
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
		click("GUI/dialog_container/PremiumShopDialog(Clone)/grid_items_container/PremiumDialogItem(Clone)/buy_btn");
		click(BUY);
		Assert.Equal(gold - 20, (int)Config.app_user.gold);
		var screen = TextScreen.render();
		Assert.Contains("AlertDialog(Clone)/title: premium_bought_title", screen);
		Assert.DoesNotContain("GUI/top_panel/premium_value: No premium", screen);
	}

	[Fact]
	public void too_little_gold_opens_the_no_gold_dialog_which_leads_to_the_gold_shop()
	{
		var gold = (int)Config.app_user.gold;
		var money = (long)Config.app_user.money;
		click("GUI/resources_panel/buy_resource2");
		click(GOLDS + "money_0050/buy_btn");
		click(BUY);
		Assert.Contains("NoGoldDialog(Clone)/title", TextScreen.render());
		Assert.Equal(gold, (int)Config.app_user.gold);
		Assert.Equal(money, (long)Config.app_user.money);
		click("GUI/dialog_container/NoGoldDialog(Clone)/buy_btn");
		Assert.Contains(GOLDS + "gold_2147483147/buy_btn", TextScreen.render());
	}
}
