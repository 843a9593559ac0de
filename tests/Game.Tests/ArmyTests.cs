using System;
using System.Linq;
using UnityEngine;
using Xunit;

[CollectionDefinition("army")]
public class ArmyCollection : ICollectionFixture<GameFixture> { }

// Army, laboratory, heroes and items jobs, each from the home base: the barracks at 30,20, the factory at 30,16,
// the camp at 34,20, the laboratory at 30,28 and the altar at 34,28 (3x3 each).
[Collection("army")]
public class ArmyTests
{
	const string MENU = "GUI/object_menu_container/ObjectMenu(Clone)/";
	const string UNITS = "GUI/dialog_container/BuyUnitsDialog(Clone)/";
	const string LAB = "GUI/dialog_container/UnitSelectDialog(Clone)/";
	const string DEPLOY = "GUI/deploy_conteiner/";
	const string HEROES = "GUI/dialog_container/HeroDialog(Clone)/view/HeroDialogItem(Clone)#2/";
	const string HERO = "GUI/dialog_container/HeroInfoDialog(Clone)/";
	const string INVENTORY = "GUI/dialog_container/InventoryWnd(Clone)/";
	const string CELL2 = INVENTORY + "items_anhor/InventoryWndItem(Clone)#2/";
	const string CELL3 = INVENTORY + "items_anhor/InventoryWndItem(Clone)#3/";
	const string CELLS = INVENTORY + "items_anhor/InventoryWndItem(Clone)*/";
	const string RELICS = "GUI/dialog_container/RelicsShopDialog(Clone)/";

	readonly GameFixture game;

	public ArmyTests(GameFixture game)
	{
		this.game = game;
		// a program started after another one in this test process may find the game's statics of the first one
		// (its scene connected) and skip its login: the code's own relogin then logs it in
		if (!Host.home_base_loaded)
		{
			Config.scene.relogin();
			Host.run_until(() => Host.home_base_loaded, 30);
		}
		Assert.True(Host.home_base_loaded, TextScreen.render());
		// each job starts at the home base with no dialog open
		Config.gui_manager.close_all_dialogs();
		Config.field.set_tool("none");
		Host.run_for(0.3f);
	}

	internal static void click(string path)
	{
		Assert.True(Host.click(path), "no " + path + "\n" + TextScreen.render());
		Host.run_for(0.3f);
	}

	internal static void press(string path)
	{
		Assert.True(Host.press(path, 0.3f), "no " + path + "\n" + TextScreen.render());
	}

	internal static void shows(string text, float seconds = 5)
	{
		Assert.True(Host.run_until(() => TextScreen.render().Contains(text), seconds), "no " + text + "\n" + TextScreen.render());
	}

	internal static void open(int x, int y, string button)
	{
		Host.tap_cell(x, y);
		shows(MENU + button);
		// the menu wires its buttons on its first frame
		Host.run_for(0.2f);
		click(MENU + button);
	}

	static int count(string unit)
	{
		return ItemsManager.count_by_id(ObjectBase.class_baseclass_from_name(unit).class_id);
	}

	static UnitsFactoryBase barracks
	{
		get { return (UnitsFactoryBase)Config.field._id_to_object.Values.First(o => o is HumanBarraks); }
	}

	[Fact]
	public void the_barracks_trains_a_unit_into_the_camp_and_cancels_one()
	{
		var gunners = count("HumanGunner");
		var queued = barracks.get_total_queue_count();
		var money = (long)Config.app_user.money;
		var gunner = ObjectBase.class_baseclass_from_name("HumanGunner");
		var price = -(int)Config.reward_manager.get_drop("create_" + (UpgradesManager.get_unit_level(gunner) - 1), gunner.costs)["money"];
		open(31, 21, "train_btn");
		press(UNITS + "items_container/UnitCell(Clone)");
		press(UNITS + "items_container/UnitCell(Clone)");
		Assert.Equal(queued + 2, barracks.get_total_queue_count());
		// a tap on the queue's last cell takes one back and refunds it
		Assert.True(Host.press(UNITS + "progress_items_container/1", 0.1f));
		Host.run_for(0.3f);
		Assert.Equal(queued + 1, barracks.get_total_queue_count());
		Assert.Equal(money - price, (long)Config.app_user.money);
		// the production's end: the units stand in the camp
		Assert.True(Host.run_until(() => count("HumanGunner") == gunners + queued + 1, 8 + 3 * queued), TextScreen.render());
		shows("camp(Clone): " + UnitsCapacityManager.get_total_alive_units_size() + "/20");
	}

	[Fact]
	public void the_barracks_queue_takes_five_and_refuses_the_sixth()
	{
		open(31, 21, "train_btn");
		while (barracks.get_total_queue_length() < 5) press(UNITS + "items_container/UnitCell(Clone)");
		var money = (long)Config.app_user.money;
		press(UNITS + "items_container/UnitCell(Clone)");
		shows("FloatText(Clone)/label: The queue is full");
		Assert.Equal(5, barracks.get_total_queue_length());
		Assert.Equal(money, (long)Config.app_user.money);
		// the queue taken back, a unit a tap
		while (barracks.get_total_queue_count() > 0)
		{
			Assert.True(Host.press(UNITS + "progress_items_container/1", 0.1f));
			Host.run_for(0.2f);
		}
	}

	[Fact]
	public void finish_now_trains_the_queue_for_gold_and_the_next_building_is_the_factory()
	{
		open(31, 21, "train_btn");
		press(UNITS + "items_container/UnitCell(Clone)");
		var gunners = count("HumanGunner");
		var gold = (int)Config.app_user.gold;
		shows(UNITS + "end_btn/text:");
		click(UNITS + "end_btn");
		Assert.True(Host.run_until(() => count("HumanGunner") > gunners, 5), TextScreen.render());
		Assert.True((int)Config.app_user.gold < gold);
		click(UNITS + "next_building_btn");
		Assert.IsType<HumanFactory>(Host.find("GUI/dialog_container/BuyUnitsDialog(Clone)").GetComponent<UnitsShopDialog>().factory);
	}

	[Fact]
	public void the_laboratory_researches_a_unit_level()
	{
		var gunner = ObjectBase.class_baseclass_from_name("HumanGunner");
		var level = UpgradesManager.get_unit_level(gunner);
		if (UpgradesManager.is_max_upgrade_level(gunner.upgrade_id)) return;
		open(31, 29, "research_btn");
		press(LAB + "items_container/UpgradeUnitCell(Clone)");
		click("GUI/dialog_container/UnitInfoDialog(Clone)/buy_btn");
		shows(LAB + "upgrade_value: Gunner to level " + (level + 1));
		// a second research while the laboratory is busy is refused
		press(LAB + "items_container/UpgradeUnitCell(Clone)#2");
		shows("FloatText(Clone)/label: The laboratory is busy");
		Assert.DoesNotContain("UnitInfoDialog(Clone)", TextScreen.render());
		Assert.True(Host.run_until(() => UpgradesManager.get_unit_level(gunner) == level + 1, 8), TextScreen.render());
	}

	[Fact]
	public void the_camp_garrisons_defenders_takes_one_back_and_saves_them()
	{
		open(35, 21, "deploy_btn");
		Assert.Equal(StageMode.MODE_DEPLOY, Config.mode);
		// with none placed, reverting all is refused
		click(DEPLOY + "deploy_right_panel/revert_deploy");
		shows("No defenders placed");
		click(DEPLOY + "deploy_units_panel/grid/1/use_btn");
		Host.tap_cell(40, 22);
		Host.run_for(0.3f);
		Host.tap_cell(40, 25);
		shows("defence: HumanGunner x2");
		// a tap on a defender takes it back to the camp
		Host.tap_cell(40, 22);
		shows("defence: HumanGunner x1");
		click(DEPLOY + "deploy_right_panel/end_deploy");
		Assert.Equal(StageMode.MODE_BUILDER, Config.mode);
		Assert.Matches(@"^1101:\d+:\d+$", Config.app_user.defence_units);
		// and back again: revert all in the camp's deploy mode
		open(35, 21, "deploy_btn");
		click(DEPLOY + "deploy_right_panel/revert_deploy");
		click("GUI/dialog_container/AlertDialog(Clone)/ok_btn");
		Assert.True(Host.run_until(() => Config.app_user.defence_units == "", 3), TextScreen.render());
		Assert.DoesNotContain("defence:", TextScreen.render());
		click(DEPLOY + "deploy_right_panel/end_deploy");
	}

	[Fact]
	public void the_altar_levels_the_hero_up_and_shows_a_skill()
	{
		var hero = HeroesManager.user_hero_by_id(1150);
		if (!hero.CanUpgrade) return;
		var money = (long)Config.app_user.money;
		open(35, 29, "train_hero_btn");
		click(HEROES + "info_button");
		shows(HERO + "title: Hero Rex: level 2");
		click(HERO + "buy_btn");
		Assert.True(Host.run_until(() => hero.Level == 2, 3), TextScreen.render());
		Assert.Equal(money - 500, (long)Config.app_user.money);
		click(HERO + "skills_list/1");
		shows("SkillInfoDialog(Clone)/skill_name: Advanced aim");
	}

	[Fact]
	public void the_ancient_power_spends_a_scroll_on_the_hero()
	{
		var hero = HeroesManager.user_hero_by_id(1150);
		var scrolls = count("AncientHeroScroll");
		var spent = hero.UpgradesSpent + hero.PowerUp;
		open(35, 29, "train_hero_btn");
		click(HEROES + "info_button");
		click(HERO + "btn_AncientPower");
		click("GUI/dialog_container/HeroActivatePowerupDialog(Clone)/btn_accept");
		Assert.True(Host.run_until(() => count("AncientHeroScroll") == scrolls - 1, 3), TextScreen.render());
		Assert.True(hero.UpgradesSpent + hero.PowerUp > spent);
	}

	// the inventory's cells by sort: the ancient hero scrolls, the relic pack, the healing scrolls (one a cell), the rage scroll
	[Fact]
	public void the_inventory_removes_an_item_and_resets_a_cooldown_for_gold()
	{
		var healing = count("HealingScroll");
		click("GUI/shop_panel/btn_inventory");
		shows(INVENTORY + "title: Inventory");
		click(CELL3 + "delete_btn");
		shows("AlertDialog(Clone)/text: Remove Healing scroll?");
		click("GUI/dialog_container/AlertDialog(Clone)/ok_btn");
		Assert.Equal(healing - 1, count("HealingScroll"));
		Assert.True(Host.run_until(() => game.server.log.Contains("remove_item"), 3));
		// the countless scroll's cooldown
		var gold = (int)Config.app_user.gold;
		Assert.True(ScrollManager.Instance.cooldown_active(3));
		click(CELLS + "remove_cooldown_bt");
		shows("GoldActionDialog(Clone)/text: Reset the cooldown for ");
		click("GUI/dialog_container/GoldActionDialog(Clone)/button");
		// the full recharge is charged
		Assert.True(Host.run_until(() => (int)Config.app_user.gold == gold - 10, 3), TextScreen.render());
		Assert.False(ScrollManager.Instance.cooldown_active(3));
	}

	[Fact]
	public void the_relic_shop_sells_a_relic_and_tells_of_relics()
	{
		var ancient = count("AncientHeroScroll");
		var gold = (int)Config.app_user.gold;
		click("GUI/shop_panel/btn_shop");
		click("GUI/dialog_container/ShopDialog(Clone)/button_items");
		shows(RELICS + "grid_items_container/BuyRelicDialogItem(Clone)#3/title: ");
		// the cell of the ancient hero scroll
		var cell = TextScreen.render().Split('\n').First(l => l.Contains("title: Ancient hero scroll") && l.Contains("BuyRelicDialogItem"));
		click(cell.Substring(8, cell.IndexOf("/title:") - 8) + "/buy_btn");
		Assert.True(Host.run_until(() => count("AncientHeroScroll") == ancient + 1, 3), TextScreen.render());
		Assert.Equal(gold - 5, (int)Config.app_user.gold);
		click(RELICS + "info_btn");
		shows("RelicsInfoDialog(Clone)/title: About relics");
		Assert.Contains("InfoRelicDialogItem(Clone)#14/title: ", TextScreen.render());
	}

	// the pack needs two more slots than the inventory has: the no-space dialog sells twelve slots, then the pack opens
	[Fact]
	public void a_relic_pack_opens_once_the_full_inventory_has_bought_slots()
	{
		var pack = ObjectBase.class_baseclass_from_name("AncientHeroScrollPackX6");
		if (count("AncientHeroScrollPackX6") == 0) return;
		var relics = ItemsManager.all_items().Where(i => i.is_inventory && i.item_id != pack.class_id).Sum(i => (int)i.count);
		click("GUI/shop_panel/btn_inventory");
		click(CELL2 + "button");
		if (Config.app_user.inventory_size == 12)
		{
			shows("InventoryNoSpaceDialog(Clone)/text2: No room to open Relic pack");
			click("GUI/dialog_container/InventoryNoSpaceDialog(Clone)/buy_btn");
			click("GUI/dialog_container/BuyInventoryDialog(Clone)/buy_btn");
			Assert.True(Host.run_until(() => Config.app_user.inventory_size == 24, 3), TextScreen.render());
			click(INVENTORY + "m_tabButtons_1");
			click(INVENTORY + "m_tabButtons_0");
			click(CELL2 + "button");
		}
		shows("OpenBoosterDialog(Clone)/title: Relic pack");
		Assert.True(Host.run_until(() => count("AncientHeroScrollPackX6") == 0, 5), TextScreen.render());
		Assert.Equal(relics + 3, ItemsManager.all_items().Where(i => i.is_inventory).Sum(i => (int)i.count));
		click("GUI/dialog_container/OpenBoosterDialog(Clone)/get_scrolls_btn");
	}

	// a login (the code's own relogin, as the reconnect does) with a setting of the server stand-in, or none
	void login_with(string name, string value)
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_" + name, value);
		try
		{
			var logins = game.server.log.Count(c => c == "login");
			Config.scene.relogin();
			Assert.True(Host.run_until(() => game.server.log.Count(c => c == "login") > logins && Host.home_base_loaded, 20), TextScreen.render());
			Host.run_for(0.5f);
		}
		finally { Environment.SetEnvironmentVariable("GAME_SERVER_" + name, null); }
	}

	[Fact]
	public void the_altar_hires_a_hero_for_money()
	{
		// the player's hero gone, as the setting HERO=none gives it a new player at his first login
		((Newtonsoft.Json.Linq.JArray)game.server.account_of(Config.app_user.user_id).sections["heroes"]).Clear();
		login_with("HERO", null);
		Assert.Empty(HeroesManager.user_heroes());
		var money = (long)Config.app_user.money;
		open(35, 29, "train_hero_btn");
		shows(HEROES + "speed_up_button/text: 1 000");
		click(HEROES + "speed_up_button");
		Assert.True(Host.run_until(() => HeroesManager.user_hero_by_id(1150) != null, 5), TextScreen.render());
		Assert.Contains("create_hero", game.server.log);
		Assert.Equal(money - 1000, (long)Config.app_user.money);
		shows(HEROES + "hero_ready_text: Ready");
	}

	[Fact]
	public void the_altar_heals_the_resting_hero_for_gold()
	{
		// the hero resting for a minute, as the setting HERO=resting gives it a new player at his first login
		foreach (var h in (Newtonsoft.Json.Linq.JArray)game.server.account_of(Config.app_user.user_id).sections["heroes"])
			h["time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 60;
		login_with("HERO", null);
		var hero = HeroesManager.user_hero_by_id(1150);
		Assert.True(hero.is_resting);
		var gold = (int)Config.app_user.gold;
		open(35, 29, "train_hero_btn");
		shows(HEROES + "time_to_rest: ");
		click(HEROES + "speed_up_button");
		shows("GoldActionDialog(Clone)/title: Heal the hero");
		click("GUI/dialog_container/GoldActionDialog(Clone)/button");
		Assert.True(Host.run_until(() => !hero.is_resting, 3), TextScreen.render());
		Assert.Equal(gold - 1, (int)Config.app_user.gold);
		shows(HEROES + "hero_ready_text: Ready");
	}

	// the login shows the no-space dialog; cancelled, the items past the inventory's size are dropped
	[Fact]
	public void an_overfull_inventory_drops_the_extra_items()
	{
		// twelve slots and ten healing scrolls on the account (the server keeps the slots and relics of the other tests)
		var account = game.server.account_of(Config.app_user.user_id);
		account.user["inventory_size"] = 12;
		account.items.First(i => (int)i["item_id"] == 2004)["count"] = 10;
		login_with("INVENTORY", "overfull");
		// a defence report of the login stands over it: its ok opens the battle log, whose close shows the no-space dialog
		if (Host.find("GUI/dialog_container/NewBattleDialog(Clone)/ok_btn") != null)
		{
			click("GUI/dialog_container/NewBattleDialog(Clone)/ok_btn");
			click("GUI/dialog_container/InboxDialog(Clone)/close_btn");
		}
		shows("InventoryNoSpaceDialog(Clone)/items_parent/InventoryDialogLootIcon(Clone)/count: ");
		Assert.True(ItemsManager.get_inventory().Count > Config.app_user.inventory_size);
		click("GUI/dialog_container/InventoryNoSpaceDialog(Clone)/cancel_btn");
		Assert.True(Host.run_until(() => ItemsManager.get_inventory().Count == Config.app_user.inventory_size, 3), TextScreen.render());
		Assert.DoesNotContain("InventoryNoSpaceDialog", TextScreen.render());
	}

	// the tank's research takes weeks: finishing it costs more gold than the player has, so the no-gold dialog
	// offers to spend it all on the time left; the server keeps the gold spent. The account then gets its gold back
	// for the other tests, and a login brings it and the laboratory
	[Fact]
	public void a_research_short_of_gold_speeds_up_with_all_the_gold()
	{
		login_with("HERO", null);
		var gold = (int)Config.app_user.gold;
		open(31, 29, "research_btn");
		press(LAB + "items_container/UpgradeUnitCell(Clone)#2");
		click("GUI/dialog_container/UnitInfoDialog(Clone)/buy_btn");
		var lab = (UpgradesLaboratoryBase)Config.field._id_to_object.Values.First(o => o is HumanLab);
		Assert.True(lab.producing, TextScreen.render());
		var left = lab.calced_end_time;
		click(LAB + "finish_btn");
		shows("NoGoldDialog(Clone)/title: Not enough gold");
		click("GUI/dialog_container/NoGoldDialog(Clone)/speed_up_btn");
		Assert.True(Host.run_until(() => (int)Config.app_user.gold == 0, 3), TextScreen.render());
		Assert.True(lab.calced_end_time < left - 1000000);
		Config.gui_manager.close_all_dialogs();
		var account = game.server.account_of(Config.app_user.user_id);
		Assert.True(Host.run_until(() => (int)account.user["gold"] == 0, 8), TextScreen.render());
		account.user["gold"] = gold;
		kept("HumanLab")["extra_input"] = "";
		account.sections["upgrades"].First(u => (int)u["upgrade_id"] == 3001)["level"] = 1;
		login_with("HERO", null);
	}

	// the skills are chosen in the attack's preview (a PvP search), which a player with an army of 20 reaches: the
	// account gets 16 gunners for it. The dialog lives as long as the preview's view time, which the search gives
	[Fact]
	public void the_attack_preview_chooses_a_units_skill()
	{
		game.server.account_of(Config.app_user.user_id).items.Cast<Newtonsoft.Json.Linq.JObject>().First(i => (int)i["item_id"] == 1101)["count"] = 16;
		login_with("HERO", null);
		Config.gui_manager.close_all_dialogs();
		Host.run_for(0.3f);
		click("GUI/bottom_right_panel/btn_attack");
		click("GUI/dialog_container/AttackDialog(Clone)/find_user");
		Assert.True(Host.run_until(() => Config.mode == StageMode.MODE_PVP_PREVIEW, 5), TextScreen.render());
		shows("GUI/attack_bottom_panel/select_skills");
		// the base's load ends by closing the dialogs
		Host.run_for(2);
		var upgrade = UpgradesManager.get_upgrade(3001);
		Assert.Equal(0, upgrade.skill_index);
		click("GUI/attack_bottom_panel/select_skills");
		Host.run_for(2);
		Assert.Contains("SelectSkillsDialog(Clone)/skill_items_1/name_label: Armored body", TextScreen.render());
		click("GUI/dialog_container/SelectSkillsDialog(Clone)/skill_items_1/select_btn");
		click("GUI/dialog_container/SelectSkillsDialog(Clone)/accept");
		Assert.True(Host.run_until(() => game.server.log.Contains("update_selected_skills"), 5), TextScreen.render());
		Assert.Equal(1, upgrade.skill_index);
		click("GUI/attack_units_panel/end_battle_btn");
		Assert.True(Host.run_until(() => Config.mode == StageMode.MODE_BUILDER && Host.home_base_loaded, 20), TextScreen.render());
		game.server.account_of(Config.app_user.user_id).items.Cast<Newtonsoft.Json.Linq.JObject>().First(i => (int)i["item_id"] == 1101)["count"] = 5;
		login_with("HERO", null);
	}

	Newtonsoft.Json.Linq.JObject kept(string building)
	{
		return game.server.account_of(Config.app_user.user_id).field.Cast<Newtonsoft.Json.Linq.JObject>().First(o => (string)o["class"] == building);
	}

	// the tester's restart (ErrorDialog's refresh): the game starts again and logs in
	void restart()
	{
		var logins = game.server.log.Count(c => c == "login");
		Config.scene.restart_game();
		Assert.True(Host.run_until(() => game.server.log.Count(c => c == "login") > logins && Host.home_base_loaded, 60), TextScreen.render());
		Config.gui_manager.close_all_dialogs();
		Host.run_for(0.5f);
	}

	// a gunner finished with gold and two in the queue: after a restart the camp and the queue hold them, the gold and
	// the money as spent (a login first: the gold of other tests' purchases is not all kept yet)
	[Fact]
	public void the_barracks_keeps_its_queue_and_its_units_over_a_restart()
	{
		login_with("HERO", null);
		var gunners = count("HumanGunner") + barracks.get_total_queue_count();
		open(31, 21, "train_btn");
		press(UNITS + "items_container/UnitCell(Clone)");
		click(UNITS + "end_btn");
		press(UNITS + "items_container/UnitCell(Clone)");
		press(UNITS + "items_container/UnitCell(Clone)");
		long gold = Config.app_user.gold, money = Config.app_user.money;
		var account = game.server.account_of(Config.app_user.user_id);
		Func<int> trained = () => (int)account.items.First(i => (int)i["item_id"] == 1101)["count"]
			+ ((string)kept("HumanBarraks")["extra_input"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Sum(e => int.Parse(e.Split(':')[1]));
		Assert.True(Host.run_until(() => trained() == gunners + 3 && (long)account.user["gold"] == gold, 8), TextScreen.render());
		restart();
		Assert.Equal(gunners + 3, count("HumanGunner") + barracks.get_total_queue_count());
		Assert.Equal(gold, (long)Config.app_user.gold);
		Assert.Equal(money, (long)Config.app_user.money);
	}

	// the Gunner's research ends by its timer, the Tank's is sped up with all the gold: after a restart the Gunner's
	// level, the Tank's research and its end, the gold as spent. Then the account gets its gold, a free laboratory and
	// the Gunner's first level back
	[Fact]
	public void the_laboratory_keeps_its_research_over_a_restart()
	{
		var account = game.server.account_of(Config.app_user.user_id);
		account.sections["upgrades"].First(u => (int)u["upgrade_id"] == 3001)["level"] = 1;
		login_with("HERO", null);
		var gunner = ObjectBase.class_baseclass_from_name("HumanGunner");
		var level = UpgradesManager.get_unit_level(gunner);
		var gold = (int)Config.app_user.gold;
		open(31, 29, "research_btn");
		press(LAB + "items_container/UpgradeUnitCell(Clone)");
		click("GUI/dialog_container/UnitInfoDialog(Clone)/buy_btn");
		Assert.True(Host.run_until(() => UpgradesManager.get_unit_level(gunner) == level + 1, 8), TextScreen.render());
		press(LAB + "items_container/UpgradeUnitCell(Clone)#2");
		click("GUI/dialog_container/UnitInfoDialog(Clone)/buy_btn");
		click(LAB + "finish_btn");
		click("GUI/dialog_container/NoGoldDialog(Clone)/speed_up_btn");
		var lab = (UpgradesLaboratoryBase)Config.field._id_to_object.Values.First(o => o is HumanLab);
		Assert.True(Host.run_until(() => (int)Config.app_user.gold == 0, 3), TextScreen.render());
		var end = (int)lab.to_json_data()["end_time"];
		var money = (long)Config.app_user.money;
		Assert.True(Host.run_until(() => (long?)kept("HumanLab")["end_time"] == end && (int)account.user["gold"] == 0, 8), TextScreen.render());
		restart();
		lab = (UpgradesLaboratoryBase)Config.field._id_to_object.Values.First(o => o is HumanLab);
		Assert.Equal(level + 1, UpgradesManager.get_unit_level(gunner));
		Assert.Equal("3002", lab.extra_input);
		Assert.Equal(end, (int)lab.to_json_data()["end_time"]);
		Assert.Equal(0, (int)Config.app_user.gold);
		Assert.Equal(money, (long)Config.app_user.money);
		account.user["gold"] = gold;
		kept("HumanLab")["extra_input"] = "";
		account.sections["upgrades"].First(u => (int)u["upgrade_id"] == 3001)["level"] = 1;
		login_with("HERO", null);
	}

	// the skill chosen in the attack's preview comes back with a restart; then the first again for the other tests
	[Fact]
	public void the_chosen_skill_stays_over_a_restart()
	{
		var upgrade = game.server.account_of(Config.app_user.user_id).sections["upgrades"].First(u => (int)u["upgrade_id"] == 3001);
		upgrade["skill_index"] = 0;
		the_attack_preview_chooses_a_units_skill();
		restart();
		Assert.Equal(1, UpgradesManager.get_upgrade(3001).skill_index);
		upgrade["skill_index"] = 0;
		login_with("HERO", null);
	}

	// the hero's state and the items as the client has them, and the money and gold
	static string hero_and_items()
	{
		var hero = HeroesManager.user_hero_by_id(1150);
		return string.Join(" ", hero.Level, hero.Exp, hero.PowerUp, hero.UpgradesSpent, hero.is_resting, (long)Config.app_user.money, (int)Config.app_user.gold,
			(int)Config.app_user.inventory_size, ScrollManager.Instance.cooldown_active(3), string.Join(",", ItemsManager.all_items().Select(i => i.item_id + ":" + (int)i.count)));
	}

	// the hero's commands are the client's (HeroesManager), sent as the dialogs send them: the server follows them, so a
	// login (as the tester's restart makes) brings the hero back as he was, the money and gold as spent
	[Fact]
	public void the_heros_level_power_up_and_heal_stay_over_a_login()
	{
		// a resting hero at level 1, three ancient hero scrolls
		var account = game.server.account_of(Config.app_user.user_id);
		var rex = (Newtonsoft.Json.Linq.JObject)((Newtonsoft.Json.Linq.JArray)account.sections["heroes"]).First();
		rex["level"] = 1;
		rex["powerup"] = 0;
		rex["upgrades_spent"] = 0;
		rex["time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 60;
		account.items.First(i => (int)i["item_id"] == 2001)["count"] = 3;
		login_with("HERO", null);
		var hero = HeroesManager.user_hero_by_id(1150);
		var (money, gold) = ((long)Config.app_user.money, (int)Config.app_user.gold);
		Config.request_queue.add_queued_command("lvlup_hero", new System.Collections.Hashtable { { "hero_id", 1150 } });
		Config.request_queue.add_queued_command("upgrade_hero", new System.Collections.Hashtable { { "hero_id", 1150 } });
		Config.request_queue.add_queued_command("powerup_hero", new System.Collections.Hashtable { { "item_id", 2001 }, { "hero_id", 1150 }, { "force", 0 } });
		Config.request_queue.add_queued_command("heal_hero", new System.Collections.Hashtable { { "hero_id", 1150 }, { "gold", 1 } });
		Assert.True(Host.run_until(() => (int)account.user["gold"] == gold - 1 && (int)rex["level"] == 2, 10), TextScreen.render());
		Assert.Equal(money - 500, (long)Config.app_user.money);
		Assert.False(hero.is_resting);
		Assert.Equal(1, hero.UpgradesSpent + hero.PowerUp);
		var before = hero_and_items();
		login_with("HERO", null);
		Assert.Equal(before, hero_and_items());
	}

	// likewise the items: a relic bought, a cooldown removed, slots bought, a relic pack opened
	[Fact]
	public void the_items_slots_and_cooldowns_stay_over_a_login()
	{
		// twelve slots, the relic pack, the rage scroll on its cooldown
		var account = game.server.account_of(Config.app_user.user_id);
		account.user["inventory_size"] = 12;
		account.items.First(i => (int)i["item_id"] == 2015)["count"] = 1;
		account.sections["items_cooldown"]["3"] = new Newtonsoft.Json.Linq.JObject { { "item_id", 3 }, { "end_time", DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 600 } };
		login_with("HERO", null);
		var gold = (int)Config.app_user.gold;
		// the pack's draws from seed 0 are three ancient hero scrolls
		Config.reward_manager.seed = 0;
		Config.request_queue.add_queued_command("open_booster", new System.Collections.Hashtable { { "item_id", 2015 } });
		Config.request_queue.add_queued_command("buy_scroll", new System.Collections.Hashtable { { "item_id", 2004 }, { "item_amount", 1 } });
		Config.request_queue.add_queued_command("remove_scroll_cooldown", new System.Collections.Hashtable { { "item_id", 2003 } });
		Config.request_queue.add_queued_command("buy_inventory_slots", new System.Collections.Hashtable { { "itemscount", 12 } });
		Assert.True(Host.run_until(() => (int)account.user["gold"] == gold - 33 && (int)account.items.First(i => (int)i["item_id"] == 2015)["count"] == 0, 10), TextScreen.render());
		Assert.Equal(24, (int)Config.app_user.inventory_size);
		Assert.False(ScrollManager.Instance.cooldown_active(3));
		var before = hero_and_items();
		login_with("HERO", null);
		Assert.Equal(before, hero_and_items());
	}

	// relic packs opened until one draws the rage scroll: the player's own is at its only level (max_scroll_level), so
	// each one drawn is exchanged for its 10 gold; the server follows the draws, and a login brings the same
	[Fact]
	public void a_relic_pack_that_draws_the_rage_scroll_exchanges_it()
	{
		var account = game.server.account_of(Config.app_user.user_id);
		var packs = account.items.First(i => (int)i["item_id"] == 2015);
		packs["count"] = 10;
		login_with("HERO", null);
		// the exchange's gold is taken off bonus_gold too (the purse's offset): the sign of an exchange
		var gold = (long)account.user["gold"];
		Config.app_user.bonus_gold = 0L;
		while ((long)Config.app_user.bonus_gold == 0 && (int)packs["count"] > 0)
		{
			var left = (int)packs["count"] - 1;
			Config.request_queue.add_queued_command("open_booster", new System.Collections.Hashtable { { "item_id", 2015 } });
			Assert.True(Host.run_until(() => (int)packs["count"] == left, 10), TextScreen.render());
		}
		Assert.True((long)Config.app_user.bonus_gold < 0, TextScreen.render());
		// (the server's thread takes the pack before its draws)
		Assert.True(Host.run_until(() => (long)account.user["gold"] == gold - (long)Config.app_user.bonus_gold, 10), TextScreen.render());
		Config.app_user.bonus_gold = 0L;
		var before = hero_and_items();
		login_with("HERO", null);
		Assert.Equal(before, hero_and_items());
	}
}
