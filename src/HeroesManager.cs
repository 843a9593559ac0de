/*
 * Keeps the player's own heroes and a second loaded hero list in static lists, and answers queries
 * about them: lookups by id or class, healing and attack readiness, and which resting hero frees
 * up first. Both lists are rebuilt from JSON-style ArrayLists, and `load_user_heroes` also
 * restarts the tick timer. The `process_local_*` methods take a response Hashtable and a
 * `RequestData`. On success they change the hero in place and return the same Hashtable. When a
 * check fails they call `request.skip()` and return null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeroesManager
{

	//----------------------------------------------------------------------

	static List<HeroItem> user_heros = new List<HeroItem>();
	/// <summary>
	/// Heroes loaded by `load_current_heroes`. These are reached through `player_hero_by_id` with a
	/// nonzero player.
	/// </summary>
	static List<HeroItem> current_heros = new List<HeroItem>();
	/// <summary>
	/// Only ever cleared, in `reset`.
	/// </summary>
	static List<HeroBase> hero_on_field = new List<HeroBase>();
	
	/// <summary>
	/// Reference point for `tick`, which moves it forward to the current time on each call while
	/// the user list is not empty.
	/// </summary>
	static float last_tick_time = Time.realtimeSinceStartup;


	//----------------------------------------------------------------------
	public static bool heroes_need_heal(){
		
		// Returns false while a "heal_hero" command is still queued, so a heal is not offered
		// twice. Otherwise it is true as soon as any hero has a positive RestingTime.
		if(user_heros.Count==0 || Config.request_queue.get_command_count("heal_hero")>0) return false;
		{
			foreach( HeroItem hero in  user_heros){
				if(hero.RestingTime>0){
					return true;
				}
			}
		}
		return false;
	}

	//----------------------------------------------------------------------
	public static bool heroes_ready_to_attack(){

		// True when at least one hero is not resting. An empty list gives false.
		if(user_heros.Count==0) return false;

		int curr_hero_count = 0;
		foreach( HeroItem hero in  user_heros){
			if(!hero.is_resting) curr_hero_count++;
		}
		
		if(curr_hero_count>0) return true;
		
		return false;
	}

	//----------------------------------------------------------------------
	public static IEnumerable<HeroItem> user_heroes(){
		foreach( HeroItem hero in  user_heros){
			yield return hero;
		}
	}

	//-------------------------------------------------------
	public static IEnumerable<HeroItem> current_user_heroes(){
		foreach( HeroItem hero in  current_heros){
			yield return hero;
		}
	}
	
	//----------------------------------------------------------------------
	public static void load_user_heroes(ArrayList obj){
		// A null payload leaves the current list and the timer untouched. Otherwise the list is
		// fully replaced, not merged.
		if(obj==null) return;
		user_heros.Clear();
		for(int i=0; i< obj.Count; i++ ){
			// Each element is cast with `as`, so an entry that is not a Hashtable reaches
			// `from_json_data` as null.
			HeroItem hero = HeroItem.from_json_data(obj[i] as Hashtable);
			user_heros.Add(hero);
		}
		// Restarting the timer here means the first `tick` after a reload measures from the load,
		// not from an older tick.
		reset_tick_timer();
	}
	
	//----------------------------------------------------------------------
	public static HeroItem check_purshed_hero(Baseclass hero)
	{
		// Matches on the class `item_name`. It returns the first owned hero of that class, or null
		// if none is owned.
		foreach (HeroItem h in user_heros)
		{
			if (h.BaseClass.item_name == hero.item_name)
			{
				return h;
			}
		}
		
		return null;
	}
	
	//----------------------------------------------------------------------
	public static void load_current_heroes(ArrayList obj){
		// Same replace-on-load rule as `load_user_heroes`, but the tick timer is not touched.
		if(obj==null) return;
		current_heros.Clear();
		for(int i=0; i< obj.Count; i++ ){
			HeroItem hero = HeroItem.from_json_data(obj[i] as Hashtable);
			current_heros.Add(hero);
		}
	}

	//----------------------------------------------------------------------
	private static void reset_tick_timer(){
		last_tick_time = Time.realtimeSinceStartup;
	}

	//----------------------------------------------------------------------
	public static bool tick(){

		bool need_reload = false;
		
		if(user_heros.Count>0){
			// get relative time from last tick
			float sec_inc = Time.realtimeSinceStartup - last_tick_time;

			foreach( HeroItem hero in  user_heros){
				if(hero.is_resting){
					need_reload = true;
				}
			}

			// move timer back to tick time
			last_tick_time += sec_inc;
		}
		
		return need_reload;
	}

	//----------------------------------------------------------------------
	public static int exp_for_level(Baseclass hero, int level){
		// Indexes the class's "_levels" array directly. A level outside that array throws instead
		// of returning a default.
		return hero.get_param<int[]>("_levels")[level];
	}

	//----------------------------------------------------------------------
	public static HeroItem ChooseClosestHero(){
		
		// Picks the resting hero with the smallest non-negative RestingTime. For example, with
		// resting times 40, 12 and -1, the hero with 12 is chosen. Returns null when no hero
		// qualifies.
		HeroItem closest_hero = null;
		float min_secs = float.MaxValue;
		foreach(HeroItem hero in user_heros){
			if(hero.is_resting && hero.RestingTime >= 0  && min_secs > hero.RestingTime){
				min_secs = hero.RestingTime;
				closest_hero = hero;
			}
		}
		return closest_hero;		
	}
	
	//----------------------------------------------------------------------
	public static HeroItem user_hero_by_id(int ID)
	{
		foreach (HeroItem h in user_heros)
		{
			if (h.HeroId == ID)
			{
				return h;
			}
		}
		
		return null;
	}
	
	//----------------------------------------------------------------------
	public static HeroItem current_hero_by_id(int id)
	{
		foreach (HeroItem h in current_heros)
		{
			if (h.HeroId == id)
			{
				return h;
			}
		}
		
		return null;
	}

	//----------------------------------------------------------------------
	public static HeroItem player_hero_by_id(int hero_id, int player = 0){
		// Player 0 means the local user's list. Any other value searches `current_heros`.
		if(player==0){
			return user_hero_by_id(hero_id);
		}else {
			return current_hero_by_id(hero_id);
		}
	}

	//----------------------------------------------------------------------
	public static void add_new_hero(Hashtable obj){
		
		// The hero is added locally first. Then a new-hero wall post is queued using the hero's
		// class tag and name.
		HeroItem hero = HeroItem.from_json_data(obj);
		user_heros.Add(hero);

		Hashtable dataToPost = new Hashtable();
		dataToPost.Add("post" , PostsList.POST_NEW_HERO);
		dataToPost.Add("tag" , hero.BaseClass.item_name);
		dataToPost.Add("params", new object[] { hero.HeroName });
		WallPostDialog.init_wall_post(dataToPost);
		
		// The production statistics event is only sent once the tutorial period has passed.
		if (TutorialManager.is_after_tutorial_time)
		{
			StatisticsManager.track_time_event("Produced " + hero.BaseClass.item_name, TutorialManager.after_tutorial_minute, 1);
		}
	}

	//----------------------------------------------------------------------
	public static void reset()
	{
		// Clears all three lists. The tick timer is not reset here.
		hero_on_field.Clear();
		user_heros.Clear();
		current_heros.Clear();
	}

	//----------------------------------------------------------------------
	public static Hashtable process_local_heal_hero(Hashtable json, RequestData request){
		// If the user has fewer gold than the request's "gold" value, it shows the no-gold dialog
		// and skips the request. Otherwise the gold is subtracted in the response JSON and the
		// hero's RestingTime is set to zero.
		int gold_count = (int)request.data["gold"];
		if((int)Config.app_user.gold < gold_count){
			NoGoldDialog.show_dialog();
			request.skip();
			return null;
		}
		RtsHash.add_user_gold(json, -gold_count);
		HeroItem hero = HeroesManager.user_hero_by_id((int)request.data["hero_id"]);
		hero.RestingTime = 0;
		return json;
	}

	//----------------------------------------------------------------------
	public static Hashtable process_local_upgrade_hero(Hashtable json, RequestData request){
		HeroItem hero = HeroesManager.user_hero_by_id((int)request.data["hero_id"]);
		Baseclass bc = hero.BaseClass;
		// A hero that cannot upgrade skips the request before any cost is charged.
		if(!hero.CanUpgrade) {
			request.skip();
			return null;
		}
		UpgradeBaseclass upgrase_class = DataListBase<SkillsList, UpgradeBaseclass>.get_by_id(bc.upgrade_id);
		Hashtable reward = null;
		// The cost tier comes from the current level minus one. A level-3 hero, for instance, is
		// charged under "create_2". A null result means the reward manager rejected the cost, so
		// its errors are reported and the request is skipped.
		Hashtable result = Config.reward_manager.process_reward("create_" + (hero.Level-1) , upgrase_class.costs, json, out reward);
		if(result==null){
			Config.reward_manager.process_errors(reward, request);
			request.skip();
			return null;
		}
		// Exp is set to the amount for the current level before the level is incremented.
		hero.Exp = hero.get_exp_for_level(hero.Level);
		hero.Level++;

		StatisticsManager.track_hero_level_up(hero);

		Hashtable dataToPost = new Hashtable();
		dataToPost.Add("post" , PostsList.POST_HERO_LEVELUP);
		dataToPost.Add("tag" , hero.BaseClass.item_name);
		dataToPost.Add("params", new object[] { LanguageManager.get_key(hero.BaseClass.name), hero.Level });
		WallPostDialog.init_wall_post(dataToPost);

		QuestManager.add_event("upgrade_hero", string.Empty, 1,hero.Level,"add");

		return json;
	}

	//----------------------------------------------------------------------
	public static Hashtable process_local_powerup_hero(Hashtable json, RequestData request){

		int force = (int)request.data["force"];

		HeroItem hero = HeroesManager.user_hero_by_id((int)request.data["hero_id"]);

		// A positive "force" first buys the missing powerup scrolls. `resource_cost` is the
		// negated value of the drop entry, and when the drop has several entries the last one
		// wins. For example, a drop value of -3 with 1 scroll owned buys 2.
		if(force>0){
			Hashtable drop = Config.reward_manager.get_drop("create_" + 0 , SharedConfig.hero_powerup_costs, 1); // no matter aht level
			int resource_cost = 0;
			foreach (DictionaryEntry de in drop){
				resource_cost = -(int)de.Value;
			}
			
			int count = ItemsManager.get_scroll_count_by_type(ItemsManager.ScrollType.hero_powerup);
			
			int count_to_get = resource_cost - count;
			
			Hashtable new_json = Config.reward_manager.process_reward("create", ObjectBase.class_baseclass_from_name("AncientHeroScroll").costs, json, count_to_get);
			
			if(new_json==null){
				NoGoldDialog.show_dialog();
				request.skip();
				return null;
			} else {
				// After a successful purchase, "force" is replaced by "count_to_buy" in the
				// request data, so the count bought is what the request carries onward.
				request.data.Remove("force");
				request.data["count_to_buy"] = count_to_get;
			}
		}

		// The normal powerup cost is always charged at tier "create_0", whatever the hero's level.
		Hashtable result = Config.reward_manager.process_reward("create_" + 0 , SharedConfig.hero_powerup_costs, json); // no matter aht level
		if(result==null){
			request.skip();
			return null;
		}
		// The boolean result is passed to statistics as the "reset" flag.
		bool is_reseted = hero.ExecutePowerUp();

		StatisticsManager.track_hero_power_up(hero, force>0, is_reseted) ;

		QuestManager.add_event("use_relic", string.Empty, 1,0,"add");

		return json;
	}

	//----------------------------------------------------------------------
	public static Hashtable process_local_lvlup_hero(Hashtable json, RequestData request){
		HeroItem hero = HeroesManager.user_hero_by_id((int)request.data["hero_id"]);
		// Sets Exp to the amount for the hero's current level without changing Level.
		hero.Exp = hero.get_exp_for_level(hero.Level);
		return json;
	}
}
