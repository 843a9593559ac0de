/*
 * Handles a removable decor object on the map whose removal runs as a timed job. Selecting it
 * opens a menu with a remove button or, while the job runs, a paid finish button. Removing goes
 * through start_remove and remove, which queue a "remove" command; process_local_remove checks it
 * and answers with extra_input and an end time set. While extra_input is non-empty, tick draws a
 * countdown bar and, once the time is up, queues a "tick" command. process_local_tick, or
 * process_local_finish_build earlier for gold, then grants the "finish_remove" reward and returns
 * data flagged for removal.
 */
using System.Collections;
using UnityEngine;

public class NatureObjectBase: BuildingBase  {
	
	protected override UnityEngine.Vector2 substrate_style
	{
		get {
			// Returns the NONE value, the same one shadow_size returns.
			return BuildingShadowManager.NONE;
		}
	}
	public  override  void on_prefab_loaded() {
	}
	
	/// <summary>
	/// A non-empty extra_input marks a removal job in progress; process_local_remove sets it to 1
	/// when the job starts.
	/// </summary>
	public bool producing {
		get {
			return !string.IsNullOrEmpty(extra_input);
		}
	}
	public override bool is_upgrading
	{
		get { return producing; }
	}
	public override bool is_decor
	{
		get { return true; }
	}
	#region cleanup stuff 
	public override void on_remove() {
		// Removal goes through the worker check in start_remove instead of queuing the command
		// directly.
		start_remove();
	}
	
	#region tick management
	protected override void tick() {
		base.tick();
		
		// While a removal runs, the bar follows the remaining time; when none is left, the bar is
		// closed and the finish is requested.
		if( producing ) {
			if (calced_end_time <= 0){
				if (_progress != null) {
					_progress.close();
					_progress = null;
				}
				
				//Send server request to finish production.
				Config.request_queue.add_queued_command(
					"tick",
					new Hashtable(){
						{"object_id", id}
					}
				);
			} else {
				// The bar is created on the first tick that still has time remaining.
				if (_progress == null) 
					_progress = Config.gui_manager.show_progres_for_object(this);
				
				// Fraction done from time left: with stage_length 60 and 15 seconds left, progress
				// is 1 - 15/60 = 0.75.
				progress = 1 - (float)calced_end_time / (float)base_class.stage_length;
				_progress.update_progress(
						progress,
						StringHelper.seconds_to_time(calced_end_time));
			}
		} else {
			// Closes a bar that is still open after the job has ended.
			if (calced_end_time <= 0 && _progress != null) {
				_progress.close();
				_progress = null;
			}
		}
	}
	#endregion
	
	#region endless menu
	public override bool execute_tool() {
		_current_menu = Config.gui_manager.show_menu_for_object(this);
		if( !producing ) {
			// The button shows the negated money entry of the remove drop for this object's costs.
			Hashtable m = Config.reward_manager.get_drop("remove", this.base_class.costs);
			_current_menu.add_remove_button(-(int)m["money"]);
		} else {	
			_current_menu.add_finish_build_button(get_finish_gold_cost());
			_current_menu.refresh();
		}
		
		
		play_select_sound();
		return true;
	}
	
	public void start_remove() {
		// Without a free worker, a dialog is shown with remove as its callback; otherwise the
		// command is queued at once.
		if( !Config.app_user.is_worker_awailable ) {
			WorkerManager.NoWorkerDialog(remove);
			return;
		}
		remove();
	}
	
	#region server processing
	/// <summary>
	/// Local handler for the queued "remove" command. It refuses while a job runs or no worker is
	/// free, processes the remove reward, and returns the object's data with extra_input and
	/// end_time set so the countdown starts.
	/// </summary>
	public override Hashtable process_local_remove(Hashtable json, RequestData request) {
		if( producing ) {
			request.skip();
			return null;
		}
		
		if( !Config.app_user.is_worker_awailable ) {
			request.skip();
			return null;
		}
		
		Hashtable submit_data = new Hashtable();
		// A null reward is treated as failure: submit_data goes to process_errors and the request
		// is skipped.
		Hashtable reward = Config.reward_manager.process_reward("remove", this.base_class.costs, json, out submit_data);
		if( reward == null ) {
			Config.reward_manager.process_errors(submit_data, request);
			request.skip();
			return null;
		}
		
		Hashtable ret = to_json_data();
		ret["extra_input"] = 1;
		// End time is the server time plus one stage, e.g. server_time 1000 and stage_length 60
		// give 1060.
		ret["end_time"] = Config.scene.server_time + base_class.stage_length;
		
		return ret;
	}
	
	void remove() {
		Config.request_queue.add_queued_command(
			"remove",
			new Hashtable(){
				{"object_id", id}
			}
		);
	}
	/// <summary>
	/// Pays gold to end a running removal early. It is skipped when no job runs or the time is
	/// already up; in the second case process_local_tick does the finish.
	/// </summary>
	public override Hashtable process_local_finish_build(Hashtable json, RequestData RequestData) {
	
		if( string.IsNullOrEmpty(extra_input) || calced_end_time <= 0 ) {
			RequestData.skip();
			return null;
		}
		
		// The price comes from the request data, not from get_finish_gold_cost.
		int cost = (int)RequestData.data["gold"];
		if( Config.app_user.gold < cost ) {
			NoGoldDialog.show_dialog();
			RequestData.skip();
			return null;
		}
		
		
		(json["user"] as Hashtable)["gold"] = 
			(int)(json["user"]as Hashtable)["gold"] - cost;
		// The user's gold in json has already been lowered by cost before the reward is processed.
		Hashtable reward = Config.reward_manager.process_reward("finish_remove", 
				this.base_class.costs, json);
		
		if(reward.ContainsKey("gold")) {
			StatisticsManager.track_spice_income( 
				this.base_class.item_name, 	// SPICE donor
				"Garbage",  					// SPICE category
				float.Parse(reward["gold"].ToString()));	    // SPICE value	  
		}
		// Each reward entry gets floating text at the object and a notice. Gold shows the amount;
		// any other key is an item name resolved through class_baseclass_from_name.
		foreach(DictionaryEntry de in reward) {
			if( de.Key.ToString() == "gold" ) {
				Config.gui_manager.spawn_float_text_world("+" + de.Value.ToString(), this.object_transform.position, Config.c_gold, 20);
				Config.gui_manager.spawn_notice_text(
					LanguageManager.get_key("notice_message_got_gold", new  object[] {de.Value.ToString()}),
					Color.white);	
			} else {
				
				// A count of 1 or less passes an empty string to the notice, so only larger counts
				// such as 3 are written out.
				int cnt = int.Parse(de.Value.ToString());
				Baseclass bc = ObjectBase.class_baseclass_from_name(de.Key.ToString());
				Config.gui_manager.spawn_float_text_world("+" + de.Value.ToString() + " " + bc.name, this.object_transform.position, Config.c_gold, 20);
				Config.gui_manager.spawn_notice_text(
					LanguageManager.get_key("notice_message_got_item", new object[]{
						cnt <= 1 ? "" : cnt.ToString(),
						bc.name}),
					Color.white);	
			}
			
		}
		json["check_inventory"] = true;
		
		// Releases the worker held for this removal before the object is returned for removal.
		WorkerManager.StopBuilding(this);
		
		Hashtable ret = to_json_data();
		// Marks the returned data so the object is removed.
		ret["remove"] = true;
		
		MonoSingleton<SoundManager>.Instance.play("remove_obj");

		QuestManager.add_event("collect", "garbage", 1);
		return ret;
	}
	
	/// <summary>
	/// Local handler for the "tick" command that tick queues. It grants the same finish_remove
	/// reward as process_local_finish_build, with no gold charge, only when a job runs and its time
	/// is up; otherwise the request is skipped.
	/// </summary>
	public override Hashtable process_local_tick(Hashtable json, RequestData RequestData) {
		
		if( producing && calced_end_time <= 0) {
			Hashtable reward = Config.reward_manager.process_reward("finish_remove", 
				this.base_class.costs, json);
			
			if(reward.ContainsKey("gold")) {
				StatisticsManager.track_spice_income( 
					this.base_class.item_name, 	// SPICE donor
					"Garbage",  					// SPICE category
					float.Parse(reward["gold"].ToString()));	    // SPICE value	  
			}
			foreach(DictionaryEntry de in reward) {
				if( de.Key.ToString() == "gold" ) {
					Config.gui_manager.spawn_float_text_world("+" + de.Value.ToString(), this.object_transform.position, Config.c_gold, 20);
					Config.gui_manager.spawn_notice_text(
						LanguageManager.get_key("notice_message_got_gold", new  object[] {de.Value.ToString()}),
						Color.white);	
				} else {
					
					int cnt = int.Parse(de.Value.ToString());
					Baseclass bc = ObjectBase.class_baseclass_from_name(de.Key.ToString());
					Config.gui_manager.spawn_float_text_world("+" + de.Value.ToString() + " " + bc.name, this.object_transform.position, Config.c_gold, 20);
					Config.gui_manager.spawn_notice_text(
						LanguageManager.get_key("notice_message_got_item", new object[]{
							cnt <= 1 ? "" : cnt.ToString(),
							bc.name}),
						Color.white);	
				}
				
			}
			json["check_inventory"] = true;
			
			WorkerManager.StopBuilding(this);
			
			Hashtable ret = to_json_data();
			ret["remove"] = true;
			
			MonoSingleton<SoundManager>.Instance.play("remove_obj");

			QuestManager.add_event("collect", "garbage", 1);
			return ret;
		}
		RequestData.skip();
		return null;
	}
	#endregion
	
	#endregion  endless menu
	
	#endregion	
	
	#region attacks
	
	/// <summary>
	/// Returns 0 for every caster, so no mask bits are set.
	/// </summary>
	public override int object_mask(int caster_player) {
		return 0;
	}
	
	#endregion
	
	#region sfxt
	protected override void play_select_sound() {
		MonoSingleton<SoundManager>.Instance.play("click", this.object_transform.position, false);
	}
	
	public override void play_death_sound() {
		MonoSingleton<SoundManager>.Instance.play("destroy_bonus", this.object_transform.position, false);
	}
	#endregion 
	public override Vector3 shadow_size {
		get { return BuildingShadowManager.NONE; }
	}

	public override Vector2 shadow_margin
	{
		get { return new Vector2(1.6f, -0.2f); }
	}

	/// <summary>
	/// Hits are ignored.
	/// </summary>
	public override void hit(HitInfo hit_info)
	{
	}
}
