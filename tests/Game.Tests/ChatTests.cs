using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit makes one ClanFixture for the "chat" collection and hands it to each test class in it,
/// whose tests then run one after another on that shared game.
/// </summary>
[CollectionDefinition("chat")]
public class ChatCollection : ICollectionFixture<ClanFixture> { }

// The chat panel of the HUD and the chat server: the common channel, the clan channel, the user pop-up of a line
[Collection("chat")]
public class ChatTests
{
	const string PANEL = "GUI/chat_panel/";
	readonly ClanFixture game;

	public ChatTests(ClanFixture game)
	{
		this.game = game;
	}

	static void open_chat()
	{
		// The arrow toggles the chat, so it is clicked only when the chat is closed; clicking an
		// open chat would close it.
		if (Config.gui_manager.chat_panel.closed) ClanSteps.click(PANEL + "btn_toggle_chat");
	}

	static int lines(string panel)
	{
		// Counts only active ChatLine clones whose direct parent has the given name, so the common
		// and clan channels are counted apart.
		return EngineHost.AllObjects.Count(o => o.activeInHierarchy && o.name == "ChatLine(Clone)" && o.transform.parent.name == panel);
	}

	// the pop-up's button that carries a text (the pop-up lays out only the buttons it shows)
	public static string popup_button(string text)
	{
		// Waits for the text to be rendered, then takes the first active object under
		// GUI/user_popup/buttons with a UILabel of exactly that text and returns its parent's
		// path, the button to click; First throws if nothing matches.
		ClanSteps.see("text: " + text);
		var label = EngineHost.AllObjects.First(o => o.activeInHierarchy && TextScreen.path(o).StartsWith("GUI/user_popup/buttons") && o.GetComponents<UILabel>().Any(l => l.text == text));
		return TextScreen.path(label.transform.parent.gameObject);
	}

	static void click_name_of(string poster)
	{
		// First throws when no line has that poster; the name button is clicked directly and 0.3 s
		// of host time lets the pop-up appear.
		var line = Config.gui_manager.chat_panel.GetComponentsInChildren<ChatLine>().First(l => l.player_name.text == poster);
		UICamera.HostClick(line.name_btn.gameObject);
		Host.run_for(0.3f);
	}

	/// <summary>
	/// Other players' lines must be there before posting; afterwards the last ChatLine is taken to
	/// be the new one, with the player's name and user id, and the input must be empty again.
	/// </summary>
	[Fact]
	public void a_typed_line_is_posted_and_comes_back_in_the_common_chat_with_the_other_players_lines()
	{
		open_chat();
		ClanSteps.see("common_chat_panel/ChatLine(Clone)*/text: Good morning, commanders!");
		Assert.True(ClanSteps.on_screen("common_chat_panel/ChatLine(Clone)*/player_name: Kestrel"), TextScreen.render());
		ClanSteps.type(PANEL + "input", "Hello commanders");
		ClanSteps.click(PANEL + "btn_send");
		ClanSteps.see("common_chat_panel/ChatLine(Clone)*/text: Hello commanders");
		var mine = Config.gui_manager.chat_panel.GetComponentsInChildren<ChatLine>().Last();
		Assert.Equal("Commander", mine.player_name.text);
		Assert.Equal(Config.app_user.user_id, mine.user_id);
		Assert.Equal("", Host.find(PANEL + "input").GetComponent<UIInput>().value);
	}

	/// <summary>
	/// Both the empty text and the two U+1F600 characters must leave the line count unchanged after
	/// one second of host time, which gives a posted line time to come back.
	/// </summary>
	[Theory]
	[InlineData("")]
	[InlineData("\U0001F600\U0001F600")]
	public void an_empty_line_is_not_sent(string text)
	{
		open_chat();
		ClanSteps.see("common_chat_panel/ChatLine(Clone)*/text: Good morning, commanders!");
		var before = lines("common_chat_panel");
		ClanSteps.type(PANEL + "input", text);
		ClanSteps.click(PANEL + "btn_send");
		Host.run_for(1f);
		Assert.Equal(before, lines("common_chat_panel"));
	}

	[Fact]
	public void the_clan_channel_shows_only_the_clan_lines()
	{
		// Every clan line must come from user 101, 102 or the player, and the other clan's line
		// and the common greeting must be absent; a line sent on the clan channel must not reach
		// the common one.
		ClanSteps.join_iron_wolves();
		open_chat();
		ClanSteps.click(PANEL + "btn_clan_chat");
		ClanSteps.see("clan_chat_panel/ChatLine(Clone)*/text: Wolves, the tournament starts soon.");
		var clan_lines = Config.gui_manager.chat_panel.AllClanChatLines.Cast<ChatLine>().ToList();
		Assert.All(clan_lines, l => Assert.Contains(l.user_id, new[] { "101", "102", Config.app_user.user_id }));
		Assert.DoesNotContain(clan_lines, l => l.text.text == "Foxes only: meet at the hall." || l.text.text == "Good morning, commanders!");
		ClanSteps.type(PANEL + "input", "Wolves, hello");
		ClanSteps.click(PANEL + "btn_send");
		ClanSteps.see("clan_chat_panel/ChatLine(Clone)*/text: Wolves, hello");
		Assert.False(ClanSteps.on_screen("common_chat_panel/ChatLine(Clone)*/text: Wolves, hello"), TextScreen.render());
		ClanSteps.click(PANEL + "btn_common_chat");
	}

	// the chat's frame: open at x -323, closed at 16 (a slide ends within 0.2 of it)
	static void assert_chat(bool closed)
	{
		// One second of host time lets a slide finish before the state and the anchor's x are
		// checked; closed passes for any x from 15.5 to 16.
		Host.run_for(1f);
		var chat = Config.gui_manager.chat_panel;
		Assert.Equal(closed, chat.closed);
		Assert.InRange(chat.anchor.localPosition.x, closed ? 15.5f : -323f, closed ? 16f : -322.5f);
	}

	/// <summary>
	/// Starts from a closed chat whatever the earlier tests left. A swipe of 250 closes the open
	/// chat, -100 is too short and the chat stays closed, and -250 opens it; once it is open, the
	/// resizer's content must be active.
	/// </summary>
	[Fact]
	public void the_chat_opens_and_closes_by_a_tap_on_its_arrow_or_a_swipe_past_half_its_width()
	{
		const string ARROW = PANEL + "btn_toggle_chat";
		if (!Config.gui_manager.chat_panel.closed) ClanSteps.click(ARROW);
		assert_chat(true);
		ClanSteps.click(ARROW);
		assert_chat(false);
		Assert.True(Host.swipe(ARROW, 250));
		assert_chat(true);
		// a swipe short of half the width slides back
		Assert.True(Host.swipe(ARROW, -100));
		assert_chat(true);
		Assert.True(Host.swipe(ARROW, -250));
		assert_chat(false);
		Assert.True(Config.gui_manager.chat_panel.resizer.content_transform.gameObject.activeSelf);
	}

	/// <summary>
	/// The m_b_lang button switches the language both ways, so the finally clicks it again; even a
	/// failed check leaves the first language for the other tests.
	/// </summary>
	[Fact]
	public void the_common_chat_follows_the_language_of_the_settings()
	{
		const string LANG = "GUI/dialog_container/SettingsDialogMobile(Clone)/m_b_lang";
		open_chat();
		ClanSteps.click(PANEL + "btn_common_chat");
		ClanSteps.see("common_chat_panel/ChatLine(Clone)*/text: Good morning, commanders!");
		ClanSteps.click("GUI/screen_panel/settings");
		ClanSteps.click(LANG);
		try
		{
			// the chat's change_lang: the common channel of the new language, its own history only
			ClanSteps.see("common_chat_panel/ChatLine(Clone)*/text: Лисы набирают бойцов.");
			Assert.Equal(1, lines("common_chat_panel"));
		}
		finally
		{
			ClanSteps.click(LANG);
		}
		ClanSteps.see("common_chat_panel/ChatLine(Clone)*/text: Good morning, commanders!");
		Assert.False(ClanSteps.on_screen("text: Лисы набирают бойцов."), TextScreen.render());
		ClanSteps.click("GUI/dialog_container/SettingsDialogMobile(Clone)/close_btn");
	}

	/// <summary>
	/// Hiding Moss needs the alert confirmed and must remove his line within a limit of 3, then
	/// user 104 must be in ChatManager's hidden set and in SettingsManager's saved data. Reporting
	/// Kestrel must log chat_claim and keep his lines on screen.
	/// </summary>
	[Fact]
	public void a_poster_is_hidden_for_an_hour_and_another_reported()
	{
		open_chat();
		ClanSteps.click(PANEL + "btn_common_chat");
		ClanSteps.see("common_chat_panel/ChatLine(Clone)*/player_name: Moss");
		click_name_of("Moss");
		// the buttons of a chat line; the ban only for the role bit 2, which the player has not
		Assert.DoesNotContain("text: friend_popup_ban", TextScreen.render());
		ClanSteps.click(popup_button("chat_hide"));
		ClanSteps.click("GUI/dialog_container/AlertDialog(Clone)/ok_btn");
		Assert.True(Host.run_until(() => !TextScreen.render().Contains("player_name: Moss"), 3), TextScreen.render());
		Assert.True(MonoSingleton<ChatManager>.Instance.is_user_hided("104"));
		Assert.Contains("104", SettingsManager.chat_hide_data);

		click_name_of("Kestrel");
		ClanSteps.click(popup_button("chat_claim"));
		ClanSteps.see("AlertDialog(Clone)/title: chat_claim_title");
		Assert.True(Host.run_until(() => game.server.log.Contains("chat_claim"), 5));
		ClanSteps.click("GUI/dialog_container/AlertDialog(Clone)/ok_btn");
		Assert.True(ClanSteps.on_screen("common_chat_panel/ChatLine(Clone)*/player_name: Kestrel"), TextScreen.render());
	}

	/// <summary>
	/// Ending the battle must bring the player back to a loaded home base within a limit of 10,
	/// where the later tests start.
	/// </summary>
	[Fact]
	public void a_chat_posters_pop_up_visits_the_posters_base_and_back_home()
	{
		open_chat();
		ClanSteps.click(PANEL + "btn_common_chat");
		ClanSteps.see("common_chat_panel/ChatLine(Clone)*/player_name: Kestrel");
		click_name_of("Kestrel");
		ClanSteps.click(popup_button("Visit"));
		ClanSteps.see("attack_player_panel/player_name: Kestrel", 10);
		// no app friends with nobody signed in to the social network: a visit, not a friend's
		Assert.Equal(StageMode.MODE_USER_VIEW, Config.mode);
		ClanSteps.click("GUI/attack_units_panel/end_battle_btn");
		Assert.True(Host.run_until(() => Config.is_player_user() && Host.home_base_loaded, 10), TextScreen.render());
	}

	[Fact]
	public void a_clan_posters_pop_up_opens_his_clan()
	{
		open_chat();
		ClanSteps.click(PANEL + "btn_common_chat");
		ClanSteps.see("common_chat_panel/ChatLine(Clone)*/player_name: Kestrel");
		// Kestrel leads the Sky Foxes: the post's clan_id
		click_name_of("Kestrel");
		// The pop-up's clan button must open Kestrel's clan panel and send get_clan_info; the
		// window is closed again afterwards.
		ClanSteps.click(popup_button("friend_popup_view_clan"));
		ClanSteps.see("info_panel/clan_name: Sky Foxes");
		Assert.Contains("get_clan_info", game.server.log);
		ClanSteps.close_clan_window();
	}
}

/// <summary>
/// A collection of its own, so these tests get a separate ClanFixture rather than the chat tests'
/// game.
/// </summary>
[CollectionDefinition("social")]
public class SocialCollection : ICollectionFixture<ClanFixture> { }

// The account links of the settings with nobody signed in to the platform services
[Collection("social")]
public class SocialTests
{
	const string SETTINGS = "GUI/dialog_container/SettingsDialogMobile(Clone)/";
	readonly ClanFixture game;

	public SocialTests(ClanFixture game)
	{
		this.game = game;
	}

	/// <summary>
	/// With nobody signed in, the link shows its off label, and a click ends in the warning with
	/// the fb account still empty.
	/// </summary>
	[Fact]
	public void the_facebook_link_ends_with_the_codes_warning_when_nobody_is_signed_in()
	{
		ClanSteps.click("GUI/screen_panel/settings");
		ClanSteps.see("SettingsDialogMobile(Clone)/m_b_fb: settiong_menu_integration_off");
		ClanSteps.click(SETTINGS + "m_b_fb");
		ClanSteps.see("AlertDialog(Clone)/text: fb_connect_error_warn");
		Assert.Equal("", Singleton<IntegrationManager>.Instance.get_account("fb"));
		ClanSteps.click("GUI/dialog_container/AlertDialog(Clone)/ok_btn");
	}

	[Fact]
	public void the_friends_tab_of_the_rating_has_no_friends_with_nobody_signed_in_and_asks_the_server_nothing()
	{
		// Requests logged before this point are skipped below, so only what the friends tab sends
		// is checked.
		var sent = game.server.log.Count;
		ClanSteps.click("GUI/player_panel/btn_tops");
		ClanSteps.click("GUI/dialog_container/RatingDialog(Clone)/tabs_btns_0");
		Host.run_for(1f);
		Assert.True(socialapi.FriendsAppList.appFriends == null || socialapi.FriendsAppList.appFriends.Count == 0);
		Assert.False(ClanSteps.on_screen("RatingDialog(Clone)/friends_panel/*Item(Clone)"), TextScreen.render());
		Assert.DoesNotContain("load_friends", game.server.log.Skip(sent));
		ClanSteps.click("GUI/dialog_container/RatingDialog(Clone)/close_btn");
	}
}

// A new player that the server stand-in makes a chat moderator (GAME_SERVER_MODERATOR=1, the role bit 2)
public class ModeratorFixture : ClanFixture
{
	// set before the start (a field initializer runs before the base constructor), read at check_user
	readonly bool moderator = set(true);

	/// <summary>
	/// The body runs after the base constructor, so the variable is set only while ClanFixture's
	/// constructor runs, and fixtures made later start without it.
	/// </summary>
	public ModeratorFixture()
	{
		set(false);
	}

	/// <summary>
	/// A null value removes the variable; returning on lets the call initialise the field.
	/// </summary>
	static bool set(bool on)
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_MODERATOR", on ? "1" : null);
		return on;
	}
}

[CollectionDefinition("moderator")]
public class ModeratorCollection : ICollectionFixture<ModeratorFixture> { }

[Collection("moderator")]
public class ModeratorTests
{
	readonly ModeratorFixture game;

	public ModeratorTests(ModeratorFixture game)
	{
		this.game = game;
	}

	[Fact]
	public void a_moderator_bans_a_poster_from_the_chat_line()
	{
		// Checks that the fixture took effect: role & 2 is 2 only with that bit set, so role 3
		// gives 2 and role 1 gives 0.
		Assert.Equal(2, Config.app_user.role & 2);
		if (Config.gui_manager.chat_panel.closed) ClanSteps.click("GUI/chat_panel/btn_toggle_chat");
		ClanSteps.see("common_chat_panel/ChatLine(Clone)*/player_name: Rook");
		var line = Config.gui_manager.chat_panel.GetComponentsInChildren<ChatLine>().First(l => l.player_name.text == "Rook");
		UICamera.HostClick(line.name_btn.gameObject);
		ClanSteps.see("text: friend_popup_ban");
		var ban = EngineHost.AllObjects.First(o => o.activeInHierarchy && TextScreen.path(o).StartsWith("GUI/user_popup/buttons") && o.GetComponents<UILabel>().Any(l => l.text == "friend_popup_ban"));
		ClanSteps.click(TextScreen.path(ban.transform.parent.gameObject));
		Assert.True(Host.run_until(() => game.server.log.Contains("chat_ban"), 5));
	}
}
