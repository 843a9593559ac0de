using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The program started afresh. A tutorial task left active by an earlier start in this process (the edge-of-zone
// task fires for any building at the zone's edge) would turn this start's login into a reload, so it is cleared
// first (a field initializer runs before GameFixture's constructor starts the program) and again at the end.
public class BaseFixture : GameFixture, IDisposable
{
	readonly bool tutorial_cleared = clear_tutorial();

	static bool clear_tutorial()
	{
		TutorialManager.reset();
		return true;
	}

	// and none is left for the next start
	public new void Dispose()
	{
		base.Dispose();
		clear_tutorial();
	}
}

[CollectionDefinition("base")]
public class BaseCollection : ICollectionFixture<BaseFixture> { }

// Base building: the jobs of the home base, from the start, through the screen the program prints.
[Collection("base")]
public class BaseTests : IDisposable
{
	const string SHOP = "GUI/dialog_container/BuildsShopDialog(Clone)/grid_items_container/";
	const string MENU = "GUI/object_menu_container/ObjectMenu(Clone)/";
	const string BUY_MENU = "GUI/game_container/BuyBuildingMenu(Clone)/";
	readonly GameFixture game;

	public BaseTests(BaseFixture game)
	{
		this.game = game;
		Assert.True(game.loaded, TextScreen.render());
	}

	// each test leaves the base without dialogs, menus or a tool
	public void Dispose()
	{
		Config.gui_manager.close_all_dialogs();
		Config.field.set_tool("none");
		Host.run_for(0.5f);
	}

	static string screen() { return TextScreen.render(); }

	static void click(string path)
	{
		Assert.True(Host.click(path), "no " + path + "\n" + screen());
		Host.run_for(0.5f);
	}

	static void tap(ObjectBase obj)
	{
		Host.tap_cell(obj.x + obj.width / 2, obj.y + obj.height / 2);
		Host.run_for(0.5f);
	}

	static bool see(string text, float seconds = 5) { return Host.run_until(() => screen().Contains(text), seconds); }

	static T find<T>(Func<T, bool> which = null) where T : ObjectBase
	{
		return Config.field._id_to_object.Values.OfType<T>().FirstOrDefault(o => which == null || which(o));
	}

	static int count<T>() where T : ObjectBase { return Config.field._id_to_object.Values.OfType<T>().Count(); }

	static long money { get { return Config.app_user.money; } }
	static int gold { get { return (int)Config.app_user.gold; } }

	// an extractor that can go up a level now; a tap on one that has stood long picks its stock first
	static ExtractorBase upgradable_extractor()
	{
		Func<ExtractorBase> free = () => find<ExtractorBase>(e => !e.is_upgrading && e.base_class.produce != null);
		Assert.True(Host.run_until(() => free() != null, 12), screen());
		return free();
	}

	// the object of that id is of the class named, with no job under way
	static bool reached(int id, string name)
	{
		ObjectBase obj;
		return Config.field._id_to_object.TryGetValue(id, out obj) && obj.base_class.item_name == name && obj.input == 0;
	}

	static void open_menu(BuildingBase obj)
	{
		tap(obj);
		if (!screen().Contains(MENU + "info_btn")) tap(obj);
		Assert.Contains(MENU + "info_btn", screen());
	}

	static void buy(string department, string tag)
	{
		click("GUI/shop_panel/btn_shop");
		click("GUI/dialog_container/ShopDialog(Clone)/button_" + department);
		click(SHOP + tag + "/buy_btn");
		Assert.True(Config.field.tool is NBuyTool, screen());
	}

	// the field's object of an id now (a change from the server or a pick may put a new object in its place)
	static BuildingBase by_id(int id)
	{
		ObjectBase obj;
		return Config.field._id_to_object.TryGetValue(id, out obj) ? obj as BuildingBase : null;
	}

	static void start_upgrade(BuildingBase obj)
	{
		var id = obj.id;
		open_menu(obj);
		click(MENU + "upgrade_btn");
		click("GUI/dialog_container/BuildingInfoDialog(Clone)/buy_btn");
		Assert.True(Host.run_until(() => by_id(id).is_upgrading, 3), screen());
	}

	[Fact]
	public void each_shop_department_lists_its_buildings()
	{
		click("GUI/shop_panel/btn_shop");
		click("GUI/dialog_container/ShopDialog(Clone)/button_resources");
		Assert.Contains(SHOP + "extractor/title: Extractor", screen());
		Assert.Contains(SHOP + "storage/cost: 5 050", screen());
		click("GUI/dialog_container/BuildsShopDialog(Clone)/close_btn");
		click("GUI/shop_panel/btn_shop");
		click("GUI/dialog_container/ShopDialog(Clone)/button_defence");
		Assert.Contains(SHOP + "wall/title: Wall", screen());
		Assert.Contains(SHOP + "gauss/title: Gauss turret", screen());
		Assert.Contains(SHOP + "trap1/title: Mine", screen());
		click("GUI/dialog_container/BuildsShopDialog(Clone)/close_btn");
		click("GUI/shop_panel/btn_shop");
		click("GUI/dialog_container/ShopDialog(Clone)/button_decoration");
		Assert.Contains(SHOP + "flag_ch/title: Flag", screen());
		click("GUI/dialog_container/BuildsShopDialog(Clone)/close_btn");
		click("GUI/shop_panel/btn_shop");
		click("GUI/dialog_container/ShopDialog(Clone)/button_army");
		Assert.Contains(SHOP + "barraks/title: Barracks", screen());
	}

	[Fact]
	public void a_bought_building_is_built_on_the_field_and_then_its_limit_is_reached()
	{
		var before = money;
		var sites = count<HumanExtractorBuildsite>();
		buy("resources", "extractor");
		click(BUY_MENU + "accept");
		Assert.Equal(sites + 1, count<HumanExtractorBuildsite>());
		Assert.Equal(before - 100, money);
		Assert.Contains("HumanExtractorBuildsite", screen());
		Assert.True(Host.run_until(() => count<HumanExtractorBuildsite>() == 0, 8), screen());
		// two extractors are all the headquarters allows: the shop locks the item and buys nothing
		click("GUI/shop_panel/btn_shop");
		click("GUI/dialog_container/ShopDialog(Clone)/button_resources");
		Assert.Contains(SHOP + "extractor/counter: 2/2", screen());
		click(SHOP + "extractor/buy_btn");
		Assert.False(Config.field.tool is NBuyTool);
	}

	[Fact]
	public void a_barracks_is_built_and_then_its_limit_is_reached()
	{
		var barracks = count<HumanBarraks>();
		buy("army", "barraks");
		click(BUY_MENU + "accept");
		Assert.Equal(1, count<HumanBarraksBuildsite>());
		Assert.True(Host.run_until(() => count<HumanBarraks>() == barracks + 1, 8), screen());
		click("GUI/shop_panel/btn_shop");
		click("GUI/dialog_container/ShopDialog(Clone)/button_army");
		Assert.Contains(SHOP + "barraks/counter: 2/2", screen());
	}

	[Fact]
	public void a_building_cannot_be_placed_over_another()
	{
		var before = Config.field._id_to_object.Count;
		buy("defence", "gauss");
		Host.drag_cell(30, 24, 25, 25);
		Host.drag_cell(25, 25, 25, 25);
		click(BUY_MENU + "accept");
		Assert.Contains("FloatTextWorld(Clone)/label: Can't build here", screen());
		Assert.Equal(before, Config.field._id_to_object.Count);
		Assert.True(Config.field.tool is NBuyTool);
	}

	[Fact]
	public void walls_are_laid_one_after_another_with_the_tool_kept_open()
	{
		var walls = count<WallBase>();
		var before = Config.field._id_to_object.Values.OfType<WallBase>().ToList();
		buy("defence", "wall");
		click(BUY_MENU + "accept");
		Assert.True(Host.run_until(() => count<WallBase>() == walls + 1, 2), screen());
		Assert.True(Config.field.tool is NBuyTool, screen());
		click(BUY_MENU + "accept");
		Assert.True(Host.run_until(() => count<WallBase>() == walls + 2, 2), screen());
		// the third goes on along the line of the first two
		click(BUY_MENU + "accept");
		Assert.True(Host.run_until(() => count<WallBase>() == walls + 3, 2), screen());
		Assert.Single(Config.field._id_to_object.Values.OfType<WallBase>().Except(before).Select(w => w.y).Distinct());
	}

	[Fact]
	public void a_dragged_building_moves()
	{
		var turret = find<ChargableTurretBase>();
		int x = turret.x, y = turret.y + 3;
		Assert.True(Config.field.can_place(x, y, turret.width, turret.height, AddObjectDlag.CHECH_BUILD_ZONE));
		open_menu(turret);
		Host.drag_cell(turret.x, turret.y, x, y);
		Host.run_for(0.5f);
		Assert.Contains("HumanGaussTurret #" + turret.id + " at " + x + "," + y, screen());
	}

	[Fact]
	public void a_building_menu_opens_its_info()
	{
		open_menu(find<ChargableTurretBase>());
		click(MENU + "info_btn");
		Assert.Contains("BuildingInfoDialog(Clone)/title: Gauss turret level 1", screen());
		Config.gui_manager.close_all_dialogs();
		Host.run_for(0.3f);
		// a camp's info is its own dialog
		open_menu(find<CampObjectBase>());
		click(MENU + "info_btn");
		Assert.Contains("CampInfoDialog(Clone)/title: Camp level 1", screen());
		Config.gui_manager.close_all_dialogs();
		Host.run_for(0.3f);
		open_menu(find<ClanHallBuildingBase>());
		click(MENU + "info_btn");
		Assert.Contains("ClanHallInfoDialog(Clone)/title: Clan hall level 1", screen());
	}

	[Fact]
	public void an_upgrade_ends_with_the_next_level_and_experience()
	{
		var extractor = upgradable_extractor();
		var next = extractor.base_class.produce;
		var exp = Config.app_user.exp;
		start_upgrade(extractor);
		Assert.Contains(" busy ", screen());
		Assert.True(Host.run_until(() => reached(extractor.id, next), 15), screen());
		Assert.True(Config.app_user.exp > exp);
	}

	[Fact]
	public void gold_finishes_an_upgrade_at_once()
	{
		var extractor = upgradable_extractor();
		var next = extractor.base_class.produce;
		var before = gold;
		start_upgrade(extractor);
		open_menu(by_id(extractor.id));
		click(MENU + "finish_build_btn");
		Assert.True(Host.run_until(() => reached(extractor.id, next), 1), screen());
		Assert.Equal(before - 1, gold);
	}

	// the server keeps what the client computed: after a new login (its answer carries the user and the whole base)
	// a turret placed and finished with gold stands, and the money and gold are as the client had them
	[Fact]
	public void a_turret_finished_with_gold_and_the_purse_stand_after_a_new_login()
	{
		buy("defence", "turret1");
		click(BUY_MENU + "accept");
		var site = find<BuildingBase>(b => b.base_class.item_name == "HumanGunTurretBuildsite" && b.is_upgrading);
		var id = site.id;
		open_menu(site);
		click(MENU + "finish_build_btn");
		Assert.True(Host.run_until(() => reached(id, "HumanGunTurret"), 1), screen());
		long before_money = money;
		var before_gold = gold;
		var logins = game.server.log.Count(c => c == "login");
		Config.scene.relogin();
		// the login's answer handled (the server logs the login before the client has its answer)
		Assert.True(Host.run_until(() => Host.home_base_loaded && game.server.log.Count(c => c == "login") > logins && Config.request_queue.get_command_count("login") == 0, 20), screen());
		Assert.True(reached(id, "HumanGunTurret"), screen());
		Assert.Equal(before_money, money);
		Assert.Equal(before_gold, gold);
	}

	[Fact]
	public void a_time_box_used_on_an_upgrade_finishes_it()
	{
		var extractor = upgradable_extractor();
		var next = extractor.base_class.produce;
		var boxes = ItemsManager.count_by_id(1401);
		start_upgrade(extractor);
		open_menu(by_id(extractor.id));
		click(MENU + "use_item_btn");
		Assert.True(Host.run_until(() => reached(extractor.id, next), 1), screen());
		Assert.Equal(boxes - 1, ItemsManager.count_by_id(1401));
	}

	[Fact]
	public void a_cancelled_upgrade_gives_its_cost_back()
	{
		var extractor = upgradable_extractor();
		int id = extractor.id, level = extractor.base_class.level;
		var cost = -(int)Config.reward_manager.get_drop("create", ObjectBase.class_baseclass_from_name(extractor.base_class.produce).costs)["money"];
		start_upgrade(extractor);
		open_menu(by_id(id));
		var money_while_upgrading = money;
		click(MENU + "cancel_btn");
		click("GUI/dialog_container/AlertDialog(Clone)/ok_btn");
		Assert.True(Host.run_until(() => !by_id(id).is_upgrading, 2), screen());
		Assert.Equal(level, by_id(id).base_class.level);
		Assert.True(Host.run_until(() => money == money_while_upgrading + cost, 2), money_while_upgrading + " + " + cost + " != " + money + "\n" + string.Join(",", game.server.log.Skip(game.server.log.Count - 10)) + "\n" + screen());
	}

	[Fact]
	public void an_extractor_stock_is_collected_until_the_storages_are_full()
	{
		var id = find<ExtractorBase>(e => !e.is_upgrading).id;
		Func<ExtractorBase> extractor = () => (ExtractorBase)by_id(id);
		Assert.True(Host.run_until(() => (int)extractor().output > 1, 5));
		var before = money;
		extractor().pick();
		Host.run_for(0.5f);
		Assert.True(money > before, screen());
		// with the storages full, what does not fit stays in the extractor
		var max = Config.app_user.max_money;
		Config.app_user.max_money = money;
		Assert.True(Host.run_until(() => (int)extractor().output > 1, 5));
		extractor().pick();
		var full = see("label: Storages are full", 2);
		Host.run_for(0.5f);
		Config.app_user.max_money = max;
		Assert.True(full, screen());
	}

	[Fact]
	public void a_loot_stash_gives_up_what_it_kept()
	{
		var stash = find<StashBase>(o => (int)o.output > 0);
		Assert.NotNull(stash);
		var before = money;
		tap(stash);
		Assert.True(Host.run_until(() => money == before + 200, 2), screen());
		Assert.Equal(0, (int)by_id(stash.id).output);
	}

	[Fact]
	public void a_boost_costs_gold_once()
	{
		var extractor = find<ExtractorBase>(e => !e.is_upgrading && !e.boosted);
		var before = gold;
		open_menu(extractor);
		click(MENU + "boost_btn");
		click("GUI/dialog_container/GoldActionDialog(Clone)/button");
		Assert.Contains("#" + extractor.id + " at " + extractor.x + "," + extractor.y + " level " + extractor.base_class.level, screen());
		Assert.True(((ExtractorBase)by_id(extractor.id)).boosted, screen());
		Assert.Equal(before - 10, gold);
		open_menu(by_id(extractor.id));
		Assert.DoesNotContain(MENU + "boost_btn", screen());
	}

	[Fact]
	public void obstacles_clear_when_their_timer_ends_or_at_once_for_gold()
	{
		var bush = find<Bush>();
		var before = gold;
		tap(bush);
		click(MENU + "remove_btn");
		Assert.Contains("Bush #" + bush.id, screen());
		Assert.True(Host.run_until(() => find<Bush>() == null, 8), screen());
		Assert.Equal(before + 2, gold);
		// the random prop: a crag the server placed at the start
		Assert.Contains("create_prop", game.server.log);
		var crag = find<Crag>();
		tap(crag);
		click(MENU + "remove_btn");
		tap(crag);
		click(MENU + "finish_build_btn");
		Host.run_for(0.5f);
		Assert.Null(find<Crag>());
		Assert.Equal(before + 2 - 1 + 2, gold);
	}

	[Fact]
	public void a_row_of_walls_rotates_moves_and_goes_up_a_level_together()
	{
		var row = Config.field._id_to_object.Values.OfType<WallBase>().Where(w => w.y == 16 && w.x >= 12 && w.x <= 14).ToList();
		Assert.Equal(3, row.Count);
		tap(row[1]);
		click(MENU + "highlight_all_row_walls");
		Assert.True(Config.field.tool is WallsMoveTool, screen());
		click(MENU + "rotate_row_walls");
		Assert.All(row, w => Assert.Equal(13, w.x));
		Assert.Equal(new[] { 15, 16, 17 }, row.Select(w => w.y).OrderBy(y => y));
		// the selected row moves with a drag
		Host.drag_cell(13, 16, 13, 19);
		Assert.Equal(new[] { 18, 19, 20 }, row.Select(w => w.y).OrderBy(y => y));
		// short of money: the row's upgrade asks for it
		var saved = Config.app_user.money;
		Config.app_user.money = 10;
		click(MENU + "upgrade_row_walls");
		Assert.True(see("NoMoneyDialog(Clone)"), screen());
		Config.gui_manager.close_all_dialogs();
		Config.app_user.money = saved;
		click(MENU + "upgrade_row_walls");
		Host.run_for(0.5f);
		Assert.Equal(3, Config.field._id_to_object.Values.OfType<HumanWallLevel2>().Count(w => w.x == 13 && w.y >= 18 && w.y <= 20));
	}

	[Fact]
	public void turrets_are_charged_and_mines_re_armed_for_money()
	{
		var turret = find<HumanGaussTurret>();
		var before = money;
		open_menu(turret);
		click(MENU + "charge_btn");
		Assert.Equal(1, (int)by_id(turret.id).output);
		Assert.Equal(before - 20, money);
		var mine = find<HumanBlowTrap>();
		open_menu(find<HumanHg>());
		click(MENU + "reactivate_mines_btn");
		Assert.Equal(1, (int)by_id(mine.id).output);
		Assert.Equal(before - 20 - 30, money);
	}

	// the debris' daily bonus (bonus_1 of daily_bonuses) is paid once; a second pick is refused (can_get_bonus)
	[Fact]
	public void debris_gives_its_bonus_once()
	{
		var before = money;
		tap(find<Derbis1>());
		Assert.Contains(MENU + "collect_bonus_btn/count: 100", screen());
		click(MENU + "collect_bonus_btn");
		Assert.Equal(before + 100, money);
		tap(find<Derbis1>());
		click(MENU + "collect_bonus_btn");
		Assert.Equal(before + 100, money);
	}

	// a long construction: short of money (gold buys the rest), no worker left (a worker is bought), short of gold, cancelled
	[Fact]
	public void a_storage_short_of_money_gold_and_workers_and_then_cancelled()
	{
		var saved = Config.app_user.money;
		Config.app_user.money = 5000;
		var gold_before = gold;
		buy("resources", "storage");
		click(BUY_MENU + "accept");
		var price = CostsManager.get_gold_for_money(50);
		Assert.Contains("NoMoneyDialog(Clone)/buy_btn/text: " + price, screen());
		click("GUI/dialog_container/NoMoneyDialog(Clone)/buy_btn");
		Assert.True(Host.run_until(() => find<HumanStorageBuildsite>() != null, 3), screen());
		Assert.Equal(0, money);
		Assert.Equal(gold_before - price, gold);
		// the second worker goes to an extractor's upgrade; a wall then finds no worker, and a third is bought for gold
		Config.app_user.money = 1000;
		if ((int)Config.app_user.max_workers == 2)
		{
			start_upgrade(upgradable_extractor());
			var walls = count<WallBase>();
			buy("defence", "wall");
			click(BUY_MENU + "accept");
			Assert.True(see("SpeedAndBuyWorkerDialog(Clone)/worker_3/cost: 20"), screen());
			click("GUI/dialog_container/SpeedAndBuyWorkerDialog(Clone)/worker_3/buy_btn");
			click("GUI/dialog_container/BuyDialog(Clone)/buy_btn");
			Assert.True(Host.run_until(() => (int)Config.app_user.max_workers == 3 && count<WallBase>() == walls + 1, 3), screen());
			Config.field.set_tool("none");
		}
		// finishing with gold costs more than is left
		open_menu(find<HumanStorageBuildsite>());
		click(MENU + "finish_build_btn");
		Assert.True(see("NoGoldDialog(Clone)"), screen());
		Config.gui_manager.close_all_dialogs();
		Host.run_for(0.3f);
		var before_cancel = money;
		open_menu(find<HumanStorageBuildsite>());
		click(MENU + "cancel_btn");
		click("GUI/dialog_container/AlertDialog(Clone)/ok_btn");
		Assert.True(Host.run_until(() => find<HumanStorageBuildsite>() == null, 3), screen());
		Assert.Equal(before_cancel + 5050, money);
		Config.app_user.money = saved;
	}

	// the base's commands the client computes stand after a new login: a charge, a boost, the debris' bonus taken,
	// a worker bought (SpeedAndBuyWorkerDialog's add_workers), and the gold they cost
	[Fact]
	public void a_charge_a_boost_the_bonus_and_a_worker_stand_after_a_new_login()
	{
		var turret = find<HumanGaussTurret>();
		open_menu(turret);
		if (screen().Contains(MENU + "charge_btn")) click(MENU + "charge_btn");
		var extractor = find<ExtractorBase>(e => e.can_boost);
		if (extractor != null)
		{
			open_menu(extractor);
			click(MENU + "boost_btn");
			click("GUI/dialog_container/GoldActionDialog(Clone)/button");
		}
		tap(find<Derbis1>());
		if (screen().Contains(MENU + "collect_bonus_btn")) click(MENU + "collect_bonus_btn");
		Config.request_queue.add_queued_command("add_workers", new System.Collections.Hashtable { { "key", "worker_3" } });
		Host.run_for(0.5f);
		var charges = (int)by_id(turret.id).output;
		var boosted = Config.field._id_to_object.Values.OfType<ExtractorBase>().Where(e => e.boosted).Select(e => e.id).ToList();
		int workers = (int)Config.app_user.max_workers, before_gold = gold;
		Assert.False(Config.app_user.can_get_bonus("bonus_1"));
		var logins = game.server.log.Count(c => c == "login");
		Config.scene.relogin();
		Assert.True(Host.run_until(() => Host.home_base_loaded && game.server.log.Count(c => c == "login") > logins && Config.request_queue.get_command_count("login") == 0, 20), screen());
		Assert.Equal(charges, (int)by_id(turret.id).output);
		Assert.NotEmpty(boosted);
		Assert.All(boosted, id => Assert.True(((ExtractorBase)by_id(id)).boosted, screen()));
		Assert.False(Config.app_user.can_get_bonus("bonus_1"));
		Assert.Equal(workers, (int)Config.app_user.max_workers);
		Assert.Equal(before_gold, gold);
	}

	// a spent debris keeps its bonus' key over a new login: its pick is refused (process_local_pick_daily_bonus), no error
	[Fact]
	public void a_spent_debris_pick_after_a_new_login_is_refused()
	{
		tap(find<Derbis1>());
		if (screen().Contains(MENU + "collect_bonus_btn")) click(MENU + "collect_bonus_btn");
		var logins = game.server.log.Count(c => c == "login");
		Config.scene.relogin();
		Assert.True(Host.run_until(() => Host.home_base_loaded && game.server.log.Count(c => c == "login") > logins && Config.request_queue.get_command_count("login") == 0, 20), screen());
		var before = money;
		tap(find<Derbis1>());
		click(MENU + "collect_bonus_btn");
		Assert.True(Host.run_until(() => Config.request_queue.get_command_count("pick_daily_bonus") == 0, 5), screen());
		Host.run_for(1);
		Assert.Equal(before, money);
		Assert.DoesNotContain("ErrorDialog", screen());
	}
}
