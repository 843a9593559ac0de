using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The clan jobs as the player reaches them: the clan hall's menu, the clan window, the inbox, the chat.
public static class ClanSteps
{
	public const string DIALOG = "GUI/dialog_container/CreateClanDialog(Clone)/";
	public const string MENU = "GUI/object_menu_container/ObjectMenu(Clone)/";

	public static void click(string path)
	{
		Assert.True(Host.run_until(() => Host.find(path) != null, 5), "no " + path + "\n" + TextScreen.render());
		Host.click(path);
		Host.run_for(0.3f);
	}

	// a line of the screen that holds the text; a * stands for any part of a name (a row's #2)
	public static bool on_screen(string text)
	{
		var pattern = string.Join("[^/\n]*", text.Split('*').Select(System.Text.RegularExpressions.Regex.Escape));
		return System.Text.RegularExpressions.Regex.IsMatch(TextScreen.render(), pattern);
	}

	public static void see(string text, float seconds = 5)
	{
		Assert.True(Host.run_until(() => on_screen(text), seconds), "no " + text + "\n" + TextScreen.render());
	}

	public static void type(string path, string text)
	{
		Assert.True(Host.run_until(() => Host.find(path) != null, 5), "no " + path + "\n" + TextScreen.render());
		Host.type(path, text);
	}

	// the clan hall at 24,32 (3x3): a tap on it opens its menu
	public static void open_clan_hall_menu()
	{
		// a tap on free ground first closes a menu still open (a tap on the selected hall would close it)
		if (!Host.run_until(() => Host.find(MENU + "info_btn") == null, 1))
		{
			Host.tap_cell(40, 8);
			Host.run_until(() => Host.find(MENU + "info_btn") == null, 3);
		}
		Host.tap_cell(25, 33);
		Assert.True(Host.run_until(() => Host.find(MENU + "clan_btn") != null, 5), TextScreen.render());
		// the menu's buttons take clicks once it has opened
		Host.run_for(1f);
	}

	public static void open_clan_window()
	{
		open_clan_hall_menu();
		click(MENU + "clan_btn");
		Assert.True(Host.run_until(() => Host.find(DIALOG + "title") != null, 5), TextScreen.render());
	}

	// what dialogs are open, closed by their close button
	public static void close_dialogs()
	{
		for (var i = 0; i < 5 && Host.find("GUI/dialog_container/*/close_btn") != null; i++)
		{
			Host.click("GUI/dialog_container/*/close_btn");
			Host.run_for(0.5f);
		}
	}

	public static void close_clan_window()
	{
		if (Host.find(DIALOG + "close_btn") != null) click(DIALOG + "close_btn");
	}

	// search the clans of data/ for "wolves" and join the Iron Wolves (clan 7)
	public static void join_iron_wolves()
	{
		if (Config.app_user.clan_id == 7) return;
		open_clan_window();
		click(DIALOG + "tabs_btns_1");
		type(DIALOG + "tabs_panels_1/search_input", "wolves");
		click(DIALOG + "tabs_panels_1/start_search");
		see("ClanListItem(Clone)*/clan_name: Iron Wolves");
		Assert.DoesNotContain("clan_name: Sky Foxes", TextScreen.render());
		click(DIALOG + "tabs_panels_1/items_container/ClanListItem(Clone)*/click");
		see("info_panel/clan_action_label: clan_join");
		click(DIALOG + "info_panel/join_button");
		see("info_panel/clan_action_label: clan_leave");
		close_clan_window();
	}
}

// The program started, with the dialogs of the start (the report of a defence of data/) closed by their close button
public class ClanFixture : GameFixture
{
	public ClanFixture()
	{
		const string CLOSE = "GUI/dialog_container/*/close_btn";
		Host.run_for(1f);
		for (var i = 0; i < 5 && Host.find(CLOSE) != null; i++)
		{
			Host.click(CLOSE);
			Host.run_for(0.5f);
		}
	}
}

[CollectionDefinition("clan")]
public class ClanCollection : ICollectionFixture<ClanFixture> { }

// Joining a clan of data/: its members, a call for help, the clan tournament and rating
[Collection("clan")]
public class ClanTests
{
	readonly ClanFixture game;

	public ClanTests(ClanFixture game)
	{
		this.game = game;
	}

	[Fact]
	public void the_player_finds_a_clan_of_data_joins_it_and_sees_its_members()
	{
		ClanSteps.join_iron_wolves();
		ClanSteps.open_clan_window();
		ClanSteps.see("info_panel/clan_name: Iron Wolves");
		var screen = TextScreen.render();
		Assert.True(ClanSteps.on_screen("ClanUserItem(Clone)*/name_label: Rook"), TextScreen.render());
		Assert.True(ClanSteps.on_screen("ClanUserItem(Clone)*/name_label: Vesna"), TextScreen.render());
		Assert.True(ClanSteps.on_screen("ClanUserItem(Clone)*/name_label: Commander"), TextScreen.render());
		Assert.Contains("info_panel/clan_members_cnt: 3/20", screen);
		Assert.True(Config.app_user.has_clan);
		ClanSteps.close_clan_window();
	}

	[Fact]
	public void a_clan_member_keeps_his_clan_over_a_restart()
	{
		ClanSteps.join_iron_wolves();
		var logins = game.server.log.Count(c => c == "login");
		Config.scene.restart_game();
		// the login's clan_user: the member's record, and the hall's call for help
		Assert.True(Host.run_until(() => game.server.log.Count(c => c == "login") > logins && Host.home_base_loaded, 60), TextScreen.render());
		Assert.Equal(ClanUserBase.clan_posts.member, Config.app_user.ClanUser.PostValue);
		ClanSteps.open_clan_hall_menu();
		ClanSteps.see("ObjectMenu(Clone)/call_help_btn");
	}

	[Fact]
	public void a_call_for_help_is_answered_by_a_clan_mate_and_the_unit_shows_in_the_clan_hall()
	{
		ClanSteps.join_iron_wolves();
		ClanSteps.open_clan_hall_menu();
		ClanSteps.click(ClanSteps.MENU + "call_help_btn");
		ClanSteps.click("GUI/dialog_container/ClanHelpInputDialog(Clone)/send_btn");
		// Rook answers the call in the clan chat; the unit comes with the next answer (flush)
		Assert.True(Host.run_until(() => Config.app_user.ClanUser.donate_data.Count > 0, 10), TextScreen.render());
		Assert.Equal(1101, Config.app_user.ClanUser.donate_data[0].item_id);
		Assert.Equal("Rook", Config.app_user.ClanUser.donate_data[0].sender);
		ClanSteps.open_clan_hall_menu();
		ClanSteps.click(ClanSteps.MENU + "info_btn");
		ClanSteps.see("ClanHallInfoDialog(Clone)/units_grid/ClanUnitItem(Clone)*/count: 1");
		ClanSteps.click("GUI/dialog_container/ClanHallInfoDialog(Clone)/close_btn");
	}

	[Fact]
	public void the_player_donates_a_unit_to_a_clan_mates_call_in_the_clan_chat()
	{
		ClanSteps.join_iron_wolves();
		if (Config.gui_manager.chat_panel.closed) ClanSteps.click("GUI/chat_panel/btn_toggle_chat");
		ClanSteps.click("GUI/chat_panel/btn_clan_chat");
		Assert.True(Host.run_until(() => Config.gui_manager.chat_panel.AllClanChatLines.Cast<ChatLine>().Any(l => l.user_id == "102" && l.is_help), 5), TextScreen.render());
		var vesna = Config.gui_manager.chat_panel.AllClanChatLines.Cast<ChatLine>().First(l => l.user_id == "102" && l.is_help);
		var taken = vesna.help_label.text;
		var gunners = ItemsManager.count_by_id(1101);
		UICamera.HostClick(vesna.help_btn.gameObject);
		// the gunner's row
		ClanSteps.see("DonateDialog(Clone)/count: 0/5");
		// the dialog takes clicks once it has opened
		Host.run_for(1f);
		var gunner = EngineHost.AllObjects.Select(o => o.GetComponents<DonateUnitItem>().FirstOrDefault()).First(i => i != null && i.gameObject.activeInHierarchy && i.unit_bc.class_id == 1101);
		ClanSteps.click(TextScreen.path(gunner.donate.gameObject));
		Assert.True(Host.run_until(() => vesna.help_label.text != taken, 5), TextScreen.render());
		Assert.Equal("3/10", vesna.help_label.text);
		ClanSteps.see("DonateDialog(Clone)/count: 1/5");
		Assert.True(Host.run_until(() => ItemsManager.count_by_id(1101) == gunners - 1, 5));
		ClanSteps.click("GUI/dialog_container/DonateDialog(Clone)/close_btn");
		ClanSteps.click("GUI/chat_panel/btn_common_chat");
	}

	[Fact]
	public void a_second_call_waits_for_the_cooldown_which_gold_buys_off()
	{
		ClanSteps.join_iron_wolves();
		var hall = Config.field._id_to_object.Values.OfType<ClanHallBuildingBase>().First();
		if (hall.calced_end_time <= 0)
		{
			ClanSteps.open_clan_hall_menu();
			ClanSteps.click(ClanSteps.MENU + "call_help_btn");
			ClanSteps.click("GUI/dialog_container/ClanHelpInputDialog(Clone)/send_btn");
		}
		Assert.True(hall.calced_end_time > 0);
		var gold = (int)Config.app_user.gold;
		hall.call_help();
		ClanSteps.click("GUI/dialog_container/SpeedUpClanHelpDialog(Clone)/buy_btn");
		// the cooldown ends at once for its gold, and the message is asked for again
		ClanSteps.see("ClanHelpInputDialog(Clone)/send_btn");
		Assert.True(hall.calced_end_time <= 0);
		Assert.True((int)Config.app_user.gold < gold);
		ClanSteps.click("GUI/dialog_container/ClanHelpInputDialog(Clone)/close_btn");
	}

	[Fact]
	public void the_rating_dialogs_clans_tab_shows_the_clan_tournament_rows()
	{
		ClanSteps.click("GUI/player_panel/btn_tops");
		ClanSteps.click("GUI/dialog_container/RatingDialog(Clone)/tabs_btns_2");
		ClanSteps.see("ClanTournamentListItem(Clone)");
		var screen = TextScreen.render();
		Assert.Contains("Iron Wolves", screen);
		Assert.Contains("Sky Foxes", screen);
		var clans = ClanTournamentManager.get_clans();
		Assert.Equal(new[] { "Iron Wolves", "Sky Foxes" }, clans.Select(c => c.Name).Take(2));
		ClanSteps.click("GUI/dialog_container/RatingDialog(Clone)/close_btn");
	}

	// the donated gunner stays out of the camp over a restart (the server takes it out of the army too); xunit runs a
	// class's tests in the order of their ids: this one after the donation's
	[Fact]
	public void the_donated_unit_stays_out_of_the_army_over_a_restart()
	{
		if (game.server.clan_of(Config.app_user.user_id) == 0 || Config.app_user.ClanUser.TroopsSent == 0) the_player_donates_a_unit_to_a_clan_mates_call_in_the_clan_chat();
		var gunners = ItemsManager.count_by_id(1101);
		// the donation has reached the server (flush)
		var account = game.server.account_of(Config.app_user.user_id);
		Assert.True(Host.run_until(() => (int)account.items.First(i => (int)i["item_id"] == 1101)["count"] == gunners, 5));
		var logins = game.server.log.Count(c => c == "login");
		Config.scene.restart_game();
		Assert.True(Host.run_until(() => game.server.log.Count(c => c == "login") > logins && Host.home_base_loaded, 60), TextScreen.render());
		Assert.Equal(gunners, ItemsManager.count_by_id(1101));
	}
}

[CollectionDefinition("clan_own")]
public class OwnClanCollection : ICollectionFixture<ClanFixture> { }

// A clan of the player's own: create and edit it, a join request from the inbox, an officer, a removal, the dissolution
[Collection("clan_own")]
public class OwnClanTests
{
	const string CREATE = ClanSteps.DIALOG + "create_clan_panel/";
	readonly ClanFixture game;

	public OwnClanTests(ClanFixture game)
	{
		this.game = game;
	}

	// "Red Hawks", a clan of requests (the type arrow twice), the fifth emblem
	static void create_red_hawks()
	{
		if (Config.app_user.has_clan) return;
		ClanSteps.open_clan_window();
		ClanSteps.type(CREATE + "name_input", "Red Hawks");
		ClanSteps.type(CREATE + "description_input", "Fly high");
		ClanSteps.click(CREATE + "type_next_btn");
		ClanSteps.click(CREATE + "type_next_btn");
		ClanSteps.click(CREATE + "select_icon_btn");
		ClanSteps.click("GUI/dialog_container/ClanIconDialog(Clone)/sprite_grid/4/button");
		ClanSteps.click("GUI/dialog_container/ClanIconDialog(Clone)/save");
		ClanSteps.click(CREATE + "save_btn");
		ClanSteps.see("info_panel/clan_name: Red Hawks");
	}

	[Fact]
	public void the_player_creates_a_clan_and_edits_it()
	{
		create_red_hawks();
		var screen = TextScreen.render();
		Assert.Contains("info_panel/clan_type: clan_type_request_2", screen);
		Assert.Contains("info_panel/clan_action_label: clan_edit", screen);
		Assert.Equal(4000, (long)Config.app_user.money);
		Assert.Equal(ClanUserBase.clan_posts.master, Config.app_user.ClanUser.PostValue);
		Assert.Equal(4, ClanInfoManager.get_clan_info(Config.app_user.clan_id).Clan.Icon & 255);
		// the leader's button edits: the same panel with the clan's values, the name kept
		ClanSteps.click(ClanSteps.DIALOG + "info_panel/join_button");
		ClanSteps.see("create_clan_panel/name_input: Red Hawks");
		ClanSteps.type(CREATE + "description_input", "Fly higher");
		ClanSteps.click(CREATE + "save_btn");
		ClanSteps.see("info_panel/clan_description: Fly higher");
		ClanSteps.close_clan_window();
	}

	[Fact]
	public void a_join_request_is_accepted_from_the_inbox_the_member_made_officer_and_removed_and_the_clan_dissolved()
	{
		create_red_hawks();
		ClanSteps.close_clan_window();
		// Moss of data/ looks for a clan: his request is in the inbox
		Assert.True(Host.run_until(() => Config.app_user.msg_count > 0, 5), TextScreen.render());
		ClanSteps.click("GUI/bottom_right_panel/btn_log");
		ClanSteps.see("/user_name: Moss");
		// Moss's row among the inbox's messages
		var moss = EngineHost.AllObjects.First(o => o.activeInHierarchy && o.name == "user_name" && TextScreen.path(o).StartsWith("GUI/dialog_container/InboxDialog(Clone)/inbox_panel/grid/")
			&& o.GetComponents<UILabel>().Any(l => l.text == "Moss"));
		ClanSteps.click(TextScreen.path(moss.transform.parent.gameObject) + "/btn_accept");
		Assert.True(Host.run_until(() => game.server.log.Contains("accept_inbox"), 5));
		Host.run_for(0.5f);
		ClanSteps.close_dialogs();
		ClanSteps.open_clan_window();
		ClanSteps.see("ClanUserItem(Clone)*/name_label: Moss");
		// the leader's pop-up on the member: remove, officer, leader
		const string MOSS = ClanSteps.DIALOG + "info_panel/items_container/ClanUserItem(Clone)*/shop_user_popup";
		ClanSteps.click(MOSS);
		ClanSteps.see("user_popup/buttons_2/text: clan_set_officer_user");
		ClanSteps.click("GUI/user_popup/buttons_2");
		ClanSteps.see("ClanUserItem(Clone)*/post: clan_officer");
		ClanSteps.click(MOSS);
		ClanSteps.see("user_popup/buttons_1/text: clan_remove_user");
		ClanSteps.click("GUI/user_popup/buttons_1");
		Assert.True(Host.run_until(() => !TextScreen.render().Contains("name_label: Moss"), 5), TextScreen.render());
		// the leader alone may dissolve it
		ClanSteps.click(ClanSteps.DIALOG + "info_panel/dissolution_button");
		ClanSteps.click("GUI/dialog_container/AlertDialog(Clone)/ok_btn");
		Assert.True(Host.run_until(() => Config.app_user.clan_id == 0, 5), TextScreen.render());
		ClanSteps.see("tabs_btns_0/text: clan_dialog_tab_create");
		ClanSteps.close_clan_window();
	}
}

[CollectionDefinition("clan_rules")]
public class ClanRulesCollection : ICollectionFixture<ClanFixture> { }

// What the clan jobs rest on: a name the code refuses, a clan that takes requests only
[Collection("clan_rules")]
public class ClanRulesTests
{
	readonly ClanFixture game;

	public ClanRulesTests(ClanFixture game)
	{
		this.game = game;
	}

	[Theory]
	[InlineData("")]
	[InlineData("ab")]
	public void a_name_the_code_refuses_is_refused(string name)
	{
		ClanSteps.open_clan_window();
		ClanSteps.type(ClanSteps.DIALOG + "create_clan_panel/name_input", name);
		var sent = game.server.log.Count;
		ClanSteps.click(ClanSteps.DIALOG + "create_clan_panel/save_btn");
		ClanSteps.see("AlertDialog(Clone)/text: clan_dialog_error_name");
		Host.run_for(0.5f);
		Assert.DoesNotContain("create_clan", game.server.log.Skip(sent));
		ClanSteps.click("GUI/dialog_container/AlertDialog(Clone)/ok_btn");
		ClanSteps.close_clan_window();
	}

	[Fact]
	public void a_clan_of_requests_takes_a_request_not_a_member()
	{
		ClanSteps.open_clan_window();
		ClanSteps.click(ClanSteps.DIALOG + "tabs_btns_1");
		// all the clans: an empty search
		ClanSteps.type(ClanSteps.DIALOG + "tabs_panels_1/search_input", "");
		ClanSteps.click(ClanSteps.DIALOG + "tabs_panels_1/start_search");
		ClanSteps.see("ClanListItem(Clone)*/clan_name: Sky Foxes");
		// the Sky Foxes' row (the list is sorted by score: the second)
		var foxes = EngineHost.AllObjects.First(o => o.activeInHierarchy && o.name == "ClanListItem(Clone)" && o.GetComponent<ClanListItem>().clan_name.text == "Sky Foxes");
		UICamera.HostClick(foxes.GetComponent<ClanListItem>().click.gameObject);
		ClanSteps.see("info_panel/clan_action_label: clan_request");
		ClanSteps.click(ClanSteps.DIALOG + "info_panel/join_button");
		Assert.True(Host.run_until(() => game.server.log.Contains("join_clan"), 5));
		Host.run_for(0.5f);
		Assert.Equal(0, Config.app_user.clan_id);
		Assert.Equal(0, game.server.clan_of(Config.app_user.user_id));
		ClanSteps.close_clan_window();
	}
}
