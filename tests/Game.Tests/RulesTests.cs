/*
 * Loads a small hand-written rules package and checks what the parser keeps, how process_reward
 * checks and takes a cost, how the reward seed moves, how a response builds field objects and how
 * defence units are capped. The tests share the "game" collection's running game and its global
 * Config state, so each one sets the seed it relies on.
 */
using System.Collections;
using Xunit;

// The rules that the start rests on: how the data package is read, what a cost takes, how a response is applied.
[Collection("game")]
public class RulesTests
{
	/// <summary>
	/// Negative amounts are costs: the cost test shows that money is taken while hq_level is only
	/// checked. The a| and b| prefixes hold one value for each A/B group.
	/// </summary>
	const string RULES = @"{""TestRules"": {""_class_id"": 9901, ""_item_name"": ""TestRules"", ""_speed"": 3, ""a|_capacity"": 10, ""b|_capacity"": 20,
		""_costs"": {""create"": [{""roll"": 0, ""items"": [{""item"": ""money"", ""q"": -50}, {""item"": ""hq_level"", ""q"": -3}]}],
			""pick"": [{""roll"": 9, ""items"": [{""item"": ""money"", ""q"": 1, ""min"": 0, ""max"": 4}, {""item"": ""gold"", ""q"": 1, ""min"": 5, ""max"": 9}]}]}}}";

	/// <summary>
	/// Parses the package again on every call, then looks the class up by name.
	/// </summary>
	static Baseclass rules()
	{
		new ObjectsParser().load_classes(RULES);
		return ObjectsList.get_by_name("TestRules");
	}

	static Hashtable user(int money, int hq_level)
	{
		return new Hashtable { { "user", new Hashtable { { "money", money }, { "gold", 0 }, { "hq_level", hq_level }, { "level", 1 } } } };
	}

	static void respond(string json)
	{
		Config.scene.load_json(new RequestData("sync", null), json);
		Assert.True(Host.run_until(() => !Config.scene.is_response_loading, 10));
	}

	[Fact]
	public void the_package_parser_makes_floats_rewards_and_ab_values()
	{
		var bc = rules();
		Assert.IsType<float>(bc.get_raw_param("_speed"));
		Assert.IsType<RewardData>(bc.get_raw_param("_costs"));
		// the player is in A/B group "a"
		Assert.Equal(10, bc.get_param<int>("_capacity"));
	}

	[Fact]
	public void a_cost_is_refused_with_each_shortfall_and_taken_when_all_holds()
	{
		var costs = rules().costs;
		Hashtable errors;
		var poor = user(40, 1);
		// 40 money against a cost of 50 gives a shortfall of 10, and hq_level 1 against 3 gives
		// one of 2; the money stays at 40.
		Assert.Null(Config.reward_manager.process_reward("create", costs, poor, out errors));
		Assert.Equal(10, System.Convert.ToInt32(errors["money"]));
		Assert.Equal(2, System.Convert.ToInt32(errors["hq_level"]));
		Assert.Equal(40, RtsHash.get_user_money(poor));

		var rich = user(100, 3);
		Assert.NotNull(Config.reward_manager.process_reward("create", costs, rich, out errors));
		Assert.Equal(50, RtsHash.get_user_money(rich));
		// a level is a requirement and is not spent
		Assert.Equal(3, RtsHash.get_user_hq_level(rich));
	}

	[Fact]
	public void a_preview_keeps_the_seed_and_shows_the_roll_that_comes()
	{
		var costs = rules().costs;
		// From seed 7, the preview must leave the seed at 7, while the real roll moves it to 8 and
		// yields the same items.
		Config.reward_manager.seed = 7;
		var preview = Config.reward_manager.get_drop("pick", costs);
		Assert.Equal(7, Config.reward_manager.seed);
		Assert.Single(preview);
		var drop = Config.reward_manager.process_reward("pick", costs, user(0, 1), 1, false);
		Assert.Equal(8, Config.reward_manager.seed);
		Assert.Equal(preview.Keys, drop.Keys);
	}

	[Fact]
	public void a_response_moves_the_seed_only_forward_and_adds_field_objects_to_the_base()
	{
		// A response seed below the current one (3 against 10) is ignored; a higher one (12) is
		// taken.
		Config.reward_manager.seed = 10;
		respond(@"{""version"": 84, ""seed"": 3}");
		Assert.Equal(10, Config.reward_manager.seed);
		respond(@"{""version"": 84, ""seed"": 12}");
		Assert.Equal(12, Config.reward_manager.seed);

		respond(@"{""version"": 84, ""field"": {""content"": [{""class"": ""HumanClanHall"", ""x"": 10, ""y"": 10, ""id"": 50}]}}");
		Assert.True(Host.run_until(() => Config.field._id_to_object.ContainsKey(50) && !Config.field.is_loading, 10));
		Assert.Contains(Config.field._id_to_object.Values, o => o is HumanHg);
		// an object without a player is the defender's
		Assert.Equal(1, Config.field._id_to_object[50].player);
	}
	[Fact]
	public void the_defence_units_kept_count_against_the_camps_capacity()
	{
		// Builds one 1101 entry for each unit of capacity, each with a middle number 5 higher; for
		// a capacity of 2 this gives "1101:120:150,1101:125:150".
		int capacity = UnitsCapacityManager.get_total_units_protectors_capacity();
		string units = "";
		for (int i = 0; i < capacity; i++)
			units += (i > 0 ? "," : "") + "1101:" + (120 + i * 5) + ":150";
		DefenceUnitsManager.update_defence_units(units);
		Assert.Equal(capacity, DefenceUnitsManager.defence_count);
		// one more gunner does not fit beside the ones kept
		DefenceUnitsManager.update_defence_units(units + ",1101:120:160");
		Assert.Equal(capacity, DefenceUnitsManager.defence_count);
	}
}
