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
	// the clan tournament's second place (50 gold of shared_config's clan_tournaments) times the player's share 1
	const string CLAN_PRIZE = "Your clan took place 2 in the clan tournament: 50 gold for you.";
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
			"Good luck, Commander!", "inbox_tournament_win_text", "inbox_clan_user_bought_gold", "inbox_type_clan_request_accepted_text", CLAN_PRIZE, "The servers rest on Sunday night." })
			row(text);
		Assert.Equal(0, Config.app_user.msg_count);
	}

	[Fact]
	public void an_accepted_tournament_prize_is_counted_and_its_experience_shows_the_level_up()
	{
		show_inbox();
		var gold = (int)Config.app_user.gold;
		Assert.True(Host.click(row("inbox_tournament_win_text") + "/btn_accept"));
		Host.run_for(0.5f);
		// 25 gold and 150 experience: level 2, whose reward (levels_rewards' default) is 5 gold
		Assert.Equal(gold + 25 + 5, (int)Config.app_user.gold);
		Assert.Equal(2, (int)Config.app_user.level);
		var screen = TextScreen.render();
		Assert.Contains("LevelupDialog(Clone)/level_label: 2", screen);
		Assert.Contains("GUI/player_panel/level: 2", screen);
		Assert.True(Host.click("GUI/dialog_container/LevelupDialog(Clone)/close_btn"));
		Host.run_for(0.5f);
		show_inbox();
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
	public void a_clan_tournament_prize_is_given_by_the_server()
	{
		show_inbox();
		var gold = (int)Config.app_user.gold;
		Assert.True(Host.click(row(CLAN_PRIZE) + "/btn_accept"));
		Assert.True(Host.run_until(() => (int)Config.app_user.gold == gold + 50, 5), TextScreen.render());
		Assert.DoesNotContain(CLAN_PRIZE, TextScreen.render());
	}

	[Fact]
	public void an_accepted_clan_invite_joins_its_clan()
	{
		show_inbox();
		// Rook's invite to the Iron Wolves (clan 7)
		Assert.True(Host.click(row("inbox_type_request_join_clan_text_leader") + "/btn_accept"));
		Assert.True(Host.run_until(() => Config.app_user.clan_id == 7 && Config.app_user.ClanUser != null, 5), TextScreen.render());
		Assert.Equal(7, game.server.clan_of(Config.app_user.user_id));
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

[CollectionDefinition("settings")]
public class SettingsCollection : ICollectionFixture<GameFixture> { }

// Ratings, the tournament, the settings and the account: a plain player.
[Collection("settings")]
public class SettingsTests
{
	const string RATING = "GUI/dialog_container/RatingDialog(Clone)/";
	const string SETTINGS = "GUI/dialog_container/SettingsDialogMobile(Clone)/";
	readonly GameFixture game;

	public SettingsTests(GameFixture game)
	{
		this.game = game;
		Assert.True(game.loaded, TextScreen.render());
		Config.gui_manager.close_all_dialogs();
		Host.run_for(0.3f);
	}

	static void click(string path)
	{
		Assert.True(Host.click(path), "no " + path + " on\n" + TextScreen.render());
		Host.run_for(0.5f);
	}

	[Fact]
	public void the_rating_shows_the_players_and_the_player_among_them_and_each_tab()
	{
		click("GUI/player_panel/btn_tops");
		// the other players of data/players.json by rating, the player (rating 0) last
		var place = ((Newtonsoft.Json.Linq.JArray)game.server.world["players"]).Count + 1;
		Assert.True(Host.run_until(() => TextScreen.render().Contains("players_panel/grid/RatingItem(Clone)#" + place + "/player_name"), 5), TextScreen.render());
		var screen = TextScreen.render();
		Assert.Contains(RATING + "players_panel/grid/RatingItem(Clone)/player_name: Vesna", screen);
		Assert.Contains(RATING + "players_panel/grid/RatingItem(Clone)/rating_position: 1", screen);
		Assert.Contains(RATING + "players_panel/player_item/rating_position: " + place, screen);
		click(RATING + "tabs_btns_3");
		Assert.Contains(RATING + "leagues_panel/need_scores_5: 5000", TextScreen.render());
		click(RATING + "tabs_btns_0");
		// nobody is signed in to a social network: no friends, and its settings button opens the settings
		click(RATING + "friends_panel/settings_btn");
		Assert.Contains(SETTINGS + "m_b_audio", TextScreen.render());
	}

	[Fact]
	public void the_tournament_shows_its_group_and_prizes()
	{
		click("GUI/bottom_right_panel/btn_tournament");
		var place = ((Newtonsoft.Json.Linq.JArray)game.server.world["players"]).Count + 1;
		Assert.True(Host.run_until(() => TextScreen.render().Contains("TournamentDialog(Clone)/grid/" + place + "/user_name"), 5), TextScreen.render());
		var screen = TextScreen.render();
		Assert.Contains("TournamentDialog(Clone)/grid/1/user_name: Vesna", screen);
		// the player's row (his name as the server has it: a new one reaches it with the next flush)
		Assert.Contains("TournamentDialog(Clone)/player_item/place_label: " + place, screen);
		Assert.Matches("TournamentDialog\\(Clone\\)/prize_1_value: .*25 gold", screen);
	}

	[Fact]
	public void sound_music_and_damage_numbers_switch_and_are_kept()
	{
		click("GUI/screen_panel/settings");
		var sound = Config.sound_muted;
		var music = Config.music_muted;
		var damage = SettingsManager.show_damage_float_text;
		click(SETTINGS + "m_b_audio");
		click(SETTINGS + "m_b_music");
		click(SETTINGS + "m_b_dmg");
		Assert.Equal(!sound, Config.sound_muted);
		Assert.Equal(!music, Config.music_muted);
		Assert.Equal(!damage, SettingsManager.show_damage_float_text);
		Assert.Contains(SETTINGS + "m_b_audio: " + LanguageManager.get_key(sound ? "text_on" : "text_off"), TextScreen.render());
		// kept in the player's prefs, which the next start reads
		Config.sound_muted = sound;
		Config.music_muted = music;
		SettingsManager.init_settings();
		Assert.Equal(!sound, Config.sound_muted);
		Assert.Equal(!music, Config.music_muted);
		click(SETTINGS + "m_b_audio");
		click(SETTINGS + "m_b_music");
		click(SETTINGS + "m_b_dmg");
	}

	[Fact]
	public void the_graphics_quality_switches_and_is_kept()
	{
		click("GUI/screen_panel/settings");
		var quality = QualityManager.current_quality;
		click(SETTINGS + "m_b_graph_quality");
		Assert.NotEqual(quality, QualityManager.current_quality);
		Assert.Equal(QualityManager.current_quality, UnityEngine.PlayerPrefs.GetInt("quality_level", -1));
		Assert.Contains(SETTINGS + "m_b_graph_quality: " + QualityManager.current_quality_label, TextScreen.render());
		// the camera button: the main scene has one camera, so it stays
		click(SETTINGS + "m_b_cam");
		Assert.Equal(0, Config.camera_manager.current_cam);
	}

	[Fact]
	public void the_language_switch_changes_the_huds_texts()
	{
		click("GUI/screen_panel/settings");
		click(SETTINGS + "m_b_lang");
		try
		{
			Assert.Equal("ru", Config.app_user.lang);
			Assert.Contains("GUI/shop_panel/label_shop: Магазин", TextScreen.render());
			// the server keeps the player's language (set_lang): the game's restart logs in with it
			Assert.True(Host.run_until(() => (string)game.server.account_of(Config.app_user.user_id).user["lang"] == "ru", 10), string.Join(" ", game.server.log));
			Config.scene.restart_game();
			Assert.True(Host.run_until(() => Host.home_base_loaded && TextScreen.render().Contains("GUI/shop_panel/label_shop: Магазин"), 60), TextScreen.render());
		}
		finally
		{
			Config.gui_manager.close_all_dialogs();
			Host.run_for(0.3f);
			click("GUI/screen_panel/settings");
			click(SETTINGS + "m_b_lang");
		}
		Assert.Contains("GUI/shop_panel/label_shop: Shop", TextScreen.render());
	}

	[Fact]
	public void a_new_name_shows_in_the_player_panel_and_an_empty_one_is_refused()
	{
		click("GUI/screen_panel/settings");
		click(SETTINGS + "m_b_change_name");
		Assert.True(Host.type("GUI/dialog_container/ChangeNameDialog(Clone)/input", "  "));
		click("GUI/dialog_container/ChangeNameDialog(Clone)/save_btn");
		Assert.Contains("AlertDialog(Clone)/text: " + LanguageManager.get_key("change_name_dialog_empty_name"), TextScreen.render());
		click("GUI/dialog_container/AlertDialog(Clone)/ok_btn");
		Assert.True(Host.type("GUI/dialog_container/ChangeNameDialog(Clone)/input", "Marshal"));
		click("GUI/dialog_container/ChangeNameDialog(Clone)/save_btn");
		Assert.Contains("GUI/player_panel/player_name: Marshal", TextScreen.render());
	}

	[Fact]
	public void a_wrong_restore_key_is_refused()
	{
		var user_id = Config.app_user.user_id;
		click("GUI/screen_panel/settings");
		click(SETTINGS + "m_b_restore");
		Assert.True(Host.type("GUI/dialog_container/RestoreAccountDialog(Clone)/input", "WRONG-1"));
		click("GUI/dialog_container/RestoreAccountDialog(Clone)/save_btn");
		Assert.True(Host.run_until(() => TextScreen.render().Contains("AlertDialog(Clone)/text: " + LanguageManager.get_key("account_restore_wrong_key")), 5), TextScreen.render());
		Assert.Equal(user_id, Config.app_user.user_id);
	}

	[Fact]
	public void faq_and_support_open_their_pages()
	{
		click("GUI/screen_panel/settings");
		var old = Console.Out;
		var log = new System.IO.StringWriter();
		Console.SetOut(System.IO.TextWriter.Synchronized(log));
		try
		{
			click(SETTINGS + "m_FAQ");
			// both stay disabled for three seconds after either
			Host.run_for(3.2f);
			click(SETTINGS + "m_support");
		}
		finally { Console.SetOut(old); }
		Assert.Contains("OpenURL: " + SharedConfig.faq_url, log.ToString());
		Assert.Contains("OpenURL: mailto:" + SharedConfig.support_email, log.ToString());
		// the template's ids filled in
		Assert.Contains("Player%20id%3A%20" + Config.app_user.user_id, log.ToString());
	}
}

[CollectionDefinition("restore")]
public class RestoreCollection : ICollectionFixture<GameFixture> { }

// Restoring an account by its key: this device then plays the other player's account.
[Collection("restore")]
public class RestoreTests
{
	readonly GameFixture game;

	public RestoreTests(GameFixture game)
	{
		this.game = game;
	}

	[Fact]
	public void a_restore_key_gives_this_device_that_account()
	{
		Assert.True(game.loaded, TextScreen.render());
		Assert.True(Host.click("GUI/screen_panel/settings"));
		Host.run_for(0.5f);
		Assert.True(Host.click("GUI/dialog_container/SettingsDialogMobile(Clone)/m_b_restore"));
		Host.run_for(0.5f);
		Assert.True(Host.type("GUI/dialog_container/RestoreAccountDialog(Clone)/input", "ROOK-7301"));
		Assert.True(Host.click("GUI/dialog_container/RestoreAccountDialog(Clone)/save_btn"));
		Assert.True(Host.run_until(() => Config.app_user.user_id == "101" && Host.home_base_loaded, 15), TextScreen.render());
		Assert.True(Host.run_until(() => TextScreen.render().Contains("GUI/player_panel/player_name: Rook"), 5), TextScreen.render());
		Assert.Equal("101", SettingsManager.user_id);
		// the login's clan_user: Rook leads the Iron Wolves
		Assert.Equal(ClanUserBase.clan_posts.master, Config.app_user.ClanUser.PostValue);
	}
}

// A new version of the game is out (setting GAME_SERVER_UPDATE_MODE=on).
public class UpdateModeFixture : GameFixture
{
	readonly bool update_set = set_update("on");
	public UpdateModeFixture() { set_update(null); }

	static bool set_update(string value)
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_UPDATE_MODE", value);
		return value != null;
	}
}

[CollectionDefinition("update notice")]
public class UpdateNoticeCollection : ICollectionFixture<UpdateModeFixture> { }

[Collection("update notice")]
public class UpdateNoticeTests
{
	readonly UpdateModeFixture game;

	public UpdateNoticeTests(UpdateModeFixture game)
	{
		this.game = game;
	}

	[Fact]
	public void the_update_notice_shows_over_the_home_base()
	{
		Assert.True(game.loaded, TextScreen.render());
		Assert.True(Host.run_until(() => TextScreen.render().Contains("AlertDialog(Clone)/title: game_update_title"), 5), TextScreen.render());
		Assert.True(Host.click("GUI/dialog_container/AlertDialog(Clone)/ok_btn"));
		Host.run_for(0.5f);
		Assert.DoesNotContain("game_update_title", TextScreen.render());
	}
}

// A player who fought 3 PvP battles before (setting GAME_SERVER_PVP_BATTLES=3) and has no hero yet (GAME_SERVER_HERO=none:
// no hero level-up task runs when he comes home, which would hold the rate dialog back as a tutorial does).
public class RateGameFixture : GameFixture
{
	readonly bool player_set = set_player("3", "none");
	public RateGameFixture() { set_player(null, null); }

	static bool set_player(string battles, string hero)
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_PVP_BATTLES", battles);
		Environment.SetEnvironmentVariable("GAME_SERVER_HERO", hero);
		return battles != null;
	}
}

[CollectionDefinition("rate game")]
public class RateGameCollection : ICollectionFixture<RateGameFixture> { }

[Collection("rate game")]
public class RateGameTests
{
	const string RATE = "GUI/dialog_container/RateGameDialog(Clone)/";
	readonly RateGameFixture game;

	public RateGameTests(RateGameFixture game)
	{
		this.game = game;
	}

	static void click(string path)
	{
		Assert.True(Host.click(path), "no " + path + " on\n" + TextScreen.render());
		Host.run_for(0.5f);
	}

	[Fact]
	public void after_the_fourth_pvp_battle_the_game_asks_to_be_rated_and_opens_the_store()
	{
		Assert.True(game.loaded, TextScreen.render());
		Assert.Equal(3, Config.app_user.pvp_battles_number);
		Config.gui_manager.close_all_dialogs();
		Host.run_for(0.3f);
		click("GUI/bottom_right_panel/btn_attack");
		click("GUI/dialog_container/AttackDialog(Clone)/find_user");
		Assert.True(Host.run_until(() => Config.mode == StageMode.MODE_PVP_PREVIEW && Config.current_user.user_id != Config.app_user.user_id && Host.home_base_loaded, 10), TextScreen.render());
		// the base's load screen opens first
		Host.run_for(2);
		click("GUI/attack_units_panel/grid/1/use_btn");
		Host.tap_cell(23, 15);
		Assert.True(Host.run_until(() => Config.mode == StageMode.MODE_PVP_BATTLE, 10), TextScreen.render());
		// ended at once: a lost battle counts as well
		click("GUI/attack_units_panel/end_battle_btn");
		click("GUI/dialog_container/AlertDialog(Clone)/ok_btn");
		Assert.True(Host.run_until(() => Host.find("GUI/dialog_container/WinDialog(Clone)/ok_btn") != null, 10), TextScreen.render());
		click("GUI/dialog_container/WinDialog(Clone)/ok_btn");
		Assert.True(Host.run_until(() => TextScreen.render().Contains(RATE + "title: Rate the game"), 10), TextScreen.render());
		Assert.Equal(4, Config.app_user.pvp_battles_number);
		var old = Console.Out;
		var log = new System.IO.StringWriter();
		Console.SetOut(System.IO.TextWriter.Synchronized(log));
		try { click(RATE + "rate_now_btn"); }
		finally { Console.SetOut(old); }
		Assert.Contains("OpenURL: " + SharedConfig.app_url, log.ToString());
		Assert.DoesNotContain(RATE, TextScreen.render());
		// the flag (rate_game_flag) is the server's too, so the dialog is not offered again
		var account = game.server.account_of(Config.app_user.user_id);
		Assert.True(Host.run_until(() => ((int)account.user["tutorial_flag"] & SharedConfig.rate_game_flag) != 0, 10), string.Join(" ", game.server.log));
	}
}

// A player whose rating is 1005 (setting GAME_SERVER_RATING=1005): the start's defence report (+12) took him over 1000, into the second league.
// He registered two days ago (GAME_SERVER_PLAYER_DAYS=2): the daily quests start at his first login.
public class LeagueFixture : GameFixture
{
	readonly bool rating_set = set_rating("1005", "2");
	public LeagueFixture() { set_rating(null, null); }

	static bool set_rating(string value, string days)
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_RATING", value);
		Environment.SetEnvironmentVariable("GAME_SERVER_PLAYER_DAYS", days);
		return value != null;
	}
}

[CollectionDefinition("league")]
public class LeagueCollection : ICollectionFixture<LeagueFixture> { }

[Collection("league")]
public class LeagueChangeTests
{
	readonly LeagueFixture game;

	public LeagueChangeTests(LeagueFixture game)
	{
		this.game = game;
	}

	[Fact]
	public void a_defence_that_raises_the_league_opens_the_leagues_tab()
	{
		Assert.True(game.loaded, TextScreen.render());
		Assert.True(Host.run_until(() => Host.find("GUI/dialog_container/NewBattleDialog(Clone)/ok_btn") != null, 5), TextScreen.render());
		Assert.Equal(0, User.league_by_rating((int)Config.app_user.rating - 12));
		Assert.Equal(1, Config.app_user.league);
		Assert.True(Host.click("GUI/dialog_container/NewBattleDialog(Clone)/ok_btn"));
		Host.run_for(0.5f);
		var screen = TextScreen.render();
		Assert.Contains("RatingDialog(Clone)/leagues_panel/need_scores_1: 1000", screen);
		Assert.DoesNotContain("RatingDialog(Clone)/players_panel", screen);
		// the battle log the report's ok opens otherwise waits (check_league_changes said the league changed)
		Assert.DoesNotContain("InboxDialog(Clone)", screen);
	}

	// the first login's answer carries the rating: the daily chain it starts is of his league (Silver), not Bronze
	[Fact]
	public void the_daily_chain_starts_in_the_league_of_the_first_login()
	{
		Assert.True(Host.run_until(() => QuestManager.is_daily_quests_active && QuestManager.get_quests_by_group("daily").Length > 0, 10), TextScreen.render());
		Assert.Equal(1, ((DailyQuestBase)QuestManager.get_quests_by_group("daily")[0]).difficulty);
	}
}

[CollectionDefinition("inbox leader")]
public class InboxLeaderCollection : ICollectionFixture<InboxFixture> { }

// The inbox of data/ as a clan's leader sees it, and its read mark kept by the server
[Collection("inbox leader")]
public class InboxLeaderTests
{
	const string INBOX = "GUI/dialog_container/InboxDialog(Clone)/inbox_panel/grid/";
	readonly InboxFixture game;

	public InboxLeaderTests(InboxFixture game)
	{
		this.game = game;
		Assert.True(game.loaded, TextScreen.render());
	}

	// the inbox's rows of join requests (Moss's of data/, and the one a new clan brings)
	static string[] requests()
	{
		return TextScreen.render().Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith(INBOX) && l.EndsWith("/text: inbox_type_request_join_clan_text_candidate"))
			.Select(l => l.Substring(0, l.LastIndexOf("/text: "))).ToArray();
	}

	static void open_inbox()
	{
		ClanSteps.close_dialogs();
		ClanSteps.click("GUI/bottom_right_panel/btn_log");
		ClanSteps.see("/text: inbox_type_request_join_clan_text_candidate");
	}

	[Fact]
	public void a_join_request_is_accepted_into_the_leaders_clan_and_one_from_a_clan_member_refused()
	{
		open_inbox();
		// not a clan's leader: the code's own alert, nothing sent
		ClanSteps.click(requests()[0] + "/btn_accept");
		ClanSteps.see("AlertDialog(Clone)/text: clan_accept_invite_no_right");
		ClanSteps.click("GUI/dialog_container/AlertDialog(Clone)/ok_btn");
		Assert.DoesNotContain("accept_inbox", game.server.log);
		// the leader of a new clan (its creation brings Moss's second request)
		ClanSteps.close_dialogs();
		ClanSteps.open_clan_window();
		ClanSteps.type(ClanSteps.DIALOG + "create_clan_panel/name_input", "Red Hawks");
		ClanSteps.click(ClanSteps.DIALOG + "create_clan_panel/save_btn");
		ClanSteps.see("info_panel/clan_name: Red Hawks");
		open_inbox();
		Assert.True(Host.run_until(() => requests().Length == 2, 5), TextScreen.render());
		ClanSteps.click(requests()[0] + "/btn_accept");
		Assert.True(Host.run_until(() => game.server.clan_of("104") == Config.app_user.clan_id, 5), TextScreen.render());
		// Moss is in a clan by then: the server refuses the second (its answer's error, which the client reports)
		ClanSteps.click(requests()[0] + "/btn_accept");
		Assert.True(Host.run_until(() => game.server.log.Contains("log_client_error"), 5), TextScreen.render());
		Assert.Equal(2, game.server.log.Count(c => c == "accept_inbox"));
		ClanSteps.close_dialogs();
		ClanSteps.open_clan_window();
		ClanSteps.see("info_panel/clan_members_cnt: 2/20");
		Assert.True(ClanSteps.on_screen("ClanUserItem(Clone)*/name_label: Moss"), TextScreen.render());
		ClanSteps.close_clan_window();
	}

	[Fact]
	public void the_inbox_read_is_kept_over_a_restart()
	{
		open_inbox();
		// the client's reset_msg_count, in the next flush
		var account = game.server.account_of(Config.app_user.user_id);
		Assert.True(Host.run_until(() => account.inbox.All(m => (int)m["new"] == 0), 10), TextScreen.render());
		ClanSteps.close_dialogs();
		var logins = game.server.log.Count(c => c == "login");
		Config.scene.restart_game();
		Assert.True(Host.run_until(() => game.server.log.Count(c => c == "login") > logins && Host.home_base_loaded, 60), TextScreen.render());
		Host.run_for(2);
		Assert.Equal(0, Config.app_user.msg_count);
		Assert.Null(Host.find("GUI/dialog_container/InboxDialog(Clone)/title"));
	}
}
