using System;
using System.Linq;
using UnityEngine;
using Xunit;

// A player with messages in his inbox (setting GAME_SERVER_INBOX=on: the messages of data/players.json).
public class InboxFixture : GameFixture
{
	// a derived class's field initializers run before the base constructor starts the program
	readonly bool inbox_set = set_inbox("on");
	public InboxFixture() { set_inbox(null); }

	static bool set_inbox(string value)
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_INBOX", value);
		return value != null;
	}
}

[CollectionDefinition("inbox")]
public class InboxCollection : ICollectionFixture<InboxFixture> { }

// Inbox jobs: the messages shown at the first login, their count, accepting a prize, reading an admin message.
[Collection("inbox")]
public class InboxTests
{
	const string INBOX = "GUI/dialog_container/InboxDialog(Clone)/inbox_panel/grid/";
	readonly InboxFixture game;

	public InboxTests(InboxFixture game)
	{
		this.game = game;
		Assert.True(game.loaded, TextScreen.render());
		Host.run_for(0.5f);
	}

	// the path of the message row whose text is this
	static string row(string text)
	{
		var line = TextScreen.render().Split('\n').FirstOrDefault(l => l.Contains(INBOX) && l.EndsWith("/text: " + text));
		Assert.True(line != null, "no message " + text + " on\n" + TextScreen.render());
		line = line.Trim();
		return line.Substring(0, line.LastIndexOf("/text: "));
	}

	static void show_inbox()
	{
		if (!TextScreen.render().Contains(INBOX))
		{
			Config.gui_manager.close_all_dialogs();
			Host.run_for(0.2f);
			Assert.True(Host.click("GUI/bottom_right_panel/btn_log"));
			Host.run_for(0.5f);
		}
	}

	[Fact]
	public void the_inbox_opens_at_the_first_login_with_each_kind_of_message()
	{
		show_inbox();
		foreach (var text in new[] { "inbox_type_request_open_map_text", "inbox_type_request_join_clan_text_candidate", "inbox_type_request_join_clan_text_leader",
			"Good luck, Commander!", "inbox_tournament_win_text", "inbox_clan_user_bought_gold", "inbox_type_clan_request_accepted_text", "The servers rest on Sunday night." })
			row(text);
		Assert.Equal(0, Config.app_user.msg_count);
	}

	[Fact]
	public void an_accepted_tournament_prize_is_counted_and_leaves_the_inbox()
	{
		show_inbox();
		var gold = (int)Config.app_user.gold;
		Assert.True(Host.click(row("inbox_tournament_win_text") + "/btn_accept"));
		Host.run_for(0.5f);
		Assert.Equal(gold + 25, (int)Config.app_user.gold);
		Assert.DoesNotContain("/text: inbox_tournament_win_text", TextScreen.render());
	}

	[Fact]
	public void a_clan_mates_gold_bonus_is_given_by_the_server()
	{
		show_inbox();
		var gold = (int)Config.app_user.gold;
		Assert.True(Host.click(row("inbox_clan_user_bought_gold") + "/btn_accept"));
		Assert.True(Host.run_until(() => (int)Config.app_user.gold == gold + 20, 5), TextScreen.render());
	}

	[Fact]
	public void an_admin_message_opens_in_its_own_view()
	{
		show_inbox();
		Assert.True(Host.click(row("The servers rest on Sunday night.") + "/btn_accept"));
		Host.run_for(0.5f);
		Assert.Contains("AdminMessageViewDialog(Clone)", TextScreen.render());
	}
}
