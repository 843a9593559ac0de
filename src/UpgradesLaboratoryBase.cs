/*
 * Laboratory building that researches unit upgrades. A non-empty extra_input holds the id of the
 * upgrade being researched, and calced_end_time holds its remaining seconds. UI actions and timers
 * only queue commands on Config.request_queue: start_produce, finish_produce, tick and speedup.
 * The matching process_local_* overrides check the current state, update the user data in json and
 * return the building's new JSON with end_time and extra_input, or skip the request.
 */
using System.Collections;
using UnityEngine;

public class UpgradesLaboratoryBase : BuildingBase {
	private UnitsFactoryProgress _progress_upgrade;
	private int exp;
	
	public UpgradesLaboratoryBase() {
	}
	
	/// <summary>
	/// The research button appears only when a menu is open and the building is not upgrading. The
	/// finish button appears whenever research runs, priced at the current gold cost.
	/// </summary>
	public override bool execute_tool() {
		base.execute_tool();
		if (_current_menu && !is_upgrading) {
			_current_menu.add_research_button();
		}
		if (producing)
			_current_menu.add_finish_produce_button(get_finish_gold_cost());
		return true;
	}

    /// <summary>
    /// The _produce_time_costs table with SharedConfig.time_ranges is used only during research and
    /// only when the class defines it. Otherwise, including building upgrades, the default
    /// seconds-to-gold conversion prices the remaining time.
    /// </summary>
    public override int get_finish_gold_cost()
    {
        if (producing == true)
        {
            int[] produceCosts = base_class.get_param<int[]>("_produce_time_costs");
            if (produceCosts != null)
            {
                return CostsManager.get_gold_for_seconds_bld((float)calced_end_time, SharedConfig.time_ranges, produceCosts);
            }
        }

        return CostsManager.get_gold_for_seconds_bld((float)(calced_end_time));
    }
	
	/// <summary>
	/// A non-null param is turned into a tag string and looked up for the user's race to pick the
	/// unit the dialog focuses on; choosing a unit calls on_select.
	/// </summary>
	public override void show_window(object param = null) {
		Baseclass focus = null;
		if (param != null) {
			focus = ObjectsList.get_baseclass_by_tag(param.ToString(), Config.app_user.race);
		}
		Hashtable parameters = new Hashtable();
		parameters.Add("title", base_class.name);
		parameters.Add("description", LanguageManager.get_key("units_research_dialog_description"));
		parameters.Add("on_select", new BaseclassCallbackDelegate(on_select));
		parameters.Add("prefab", ResourcesManager.GetPrefab("UIItems/UpgradeUnitCell"));
		parameters.Add("object", this);
		parameters.Add("focus", focus);
		UnitSelectDialog.show_dialog(parameters);
	}
	
	private void on_select(Baseclass unit_baseclass) {
		Hashtable parameters = new Hashtable();
		parameters.Add("baseclass", unit_baseclass);
		parameters.Add("factory", this);
		// The upgrade flag is false when the unit's upgrade is already at its maximum level.
		parameters.Add("upgrade", !UpgradesManager.is_max_upgrade_level(unit_baseclass.upgrade_id));
		UnitInfoDialog.show_dialog(parameters);
	}
	
	/// <summary>
	/// The parameter shadows the building's base_class field, so upgrade_id here belongs to the
	/// selected unit. Costs and timers are applied later, in process_local_start_produce.
	/// </summary>
	public void start_produce(Baseclass base_class)
    {
        Config.request_queue.add_queued_command("start_produce", new Hashtable {
			{ "object_id", id },
            { "item_id", base_class.upgrade_id }
		});
	}
	
	public override void finish_produce()
    {
		// The gold price is fixed when the command is queued and is checked against the user's
		// balance in process_local_finish_produce.
		Config.request_queue.add_queued_command("finish_produce", new Hashtable {
			{ "object_id", id },
			{ "gold", get_finish_gold_cost() }
		});
	}
	
	protected override void try_drop() {
		Config.request_queue.add_queued_command("try_drop", new Hashtable {
			{ "key", "destroy_lab_bld_chance" },
			{ "position", object_transform.position },
			{ "hq_level", Config.current_user.hq_level }
		});
	}
		
	/// <summary>
	/// Returns null when idle; int.Parse throws if extra_input is not a number.
	/// </summary>
	public UpgradeBaseclass get_producing_upgrade() {
		if (!string.IsNullOrEmpty(extra_input)) {
			return DataListBase<SkillsList, UpgradeBaseclass>.get_by_id(int.Parse(extra_input));
		}
		
		return null;
	}

	public bool producing {
		get {
			return !string.IsNullOrEmpty(extra_input);
		}
	}

	protected override void tick() {
		base.tick();

		if (producing) {
			// Time is up, so the progress bar is closed and a tick command is queued. This repeats
			// on every call while extra_input stays set.
			if (calced_end_time <= 0) {
				if (_progress_upgrade) {
					_progress_upgrade.close();
					_progress_upgrade = null;
				}

				Config.request_queue.add_queued_command("tick", new Hashtable {
					{ "object_id", id }
				});
			} else {
				// The progress bar is created lazily with the upgrade's icon and reused on later
				// ticks.
				if (!_progress_upgrade) {
					_progress_upgrade = Config.gui_manager.show_progress_for_factory(this);
					_progress_upgrade.upgrade_icon(get_producing_upgrade().shop_icon);
				}

				UpgradeBaseclass upgrade = get_producing_upgrade();
				UserUpgrade user_upgrade = UpgradesManager.get_upgrade(upgrade.class_id);
				int current_level = (user_upgrade == null) ? 1 : (int)user_upgrade.level;
				int researh_time = upgrade.get_total_stage_length(current_level);
				// Progress is 1 minus remaining over total stage time: 30 seconds left of 120
				// gives 0.75.
				progress = 1 - calced_end_time / (float)researh_time;
				_progress_upgrade.update_progress(progress, StringHelper.seconds_to_time(calced_end_time, 2));
			}
		} else if (calced_end_time <= 0) {
			if (_progress_upgrade) {
				_progress_upgrade.close();
				_progress_upgrade = null;
			}
		}
	}
	
	public override bool is_busy {
		get {
			return (is_upgrading || producing);
		}
	}

	/// <summary>
	/// Refuses a second research while one is running. Costs are charged under the key
	/// "create_&lt;level&gt;"; on failure the errors are reported and the request is skipped. With
	/// level 2 the key is create_2 and the duration is the stage length for level 3.
	/// </summary>
	public override Hashtable process_local_start_produce(Hashtable json, RequestData RequestData) {
		if (producing) {
			RequestData.skip();
			return null;
		}

		Hashtable wJson = to_json_data();

		int item_id = (int)RequestData.data["item_id"];
		UpgradeBaseclass upgrade = DataListBase<SkillsList, UpgradeBaseclass>.get_by_id(item_id);
		UserUpgrade user_upgrade = UpgradesManager.get_upgrade(item_id);
		int current_level = (user_upgrade == null) ? 0 : (int)user_upgrade.level;
		Hashtable rewardErrors;
		Hashtable reward = Config.reward_manager.process_reward("create_" + current_level, upgrade.costs, json, out rewardErrors);

		if (reward == null) {
			Config.reward_manager.process_errors(rewardErrors, RequestData);
			RequestData.skip();
			return null;
		}

		wJson["end_time"] = Config.scene.server_time + upgrade.get_total_stage_length(current_level + 1);
		wJson["extra_input"] = item_id;
		
        // On mobile, a local notification for the end of research is scheduled under the upgrade's
        // class_id.
        if (Config.is_mobile == true)
        {
            MonoSingleton<NotificationManager>.Instance.schedule_local_notification(
             upgrade.get_total_stage_length(current_level + 1),
             LanguageManager.get_key("notification_unit_is_upgraded", LanguageManager.get_key(upgrade.name)),
                upgrade.class_id.ToString(),
                UnityEngine.CalendarUnit.Era,
                2);
        }

		return wJson;
	}
	
	/// <summary>
	/// Instant finish needs running research and enough gold; otherwise it shows the no-gold dialog
	/// and skips. Gold is deducted, the upgrade is added in json, experience comes from the stage
	/// length, and the building is returned idle.
	/// </summary>
	public override Hashtable process_local_finish_produce(Hashtable json, RequestData RequestData) {
		if (!producing) {
			RequestData.skip();
			return null;
		}

		int gold = (int)RequestData.data["gold"];
		int item_id = int.Parse(extra_input);
        
		if ((int)Config.app_user.gold < gold) {
			NoGoldDialog.show_dialog(new Hashtable {
				{ "object", this }
			});
			RequestData.skip();
			return null;
		}

		RtsHash.add_user_gold(json, -gold);
		UpgradesManager.add_upgrade(json, item_id);
        UserUpgrade upgrade = UpgradesManager.get_upgrade(item_id);
        // Without an upgrade record level is 1; with a record at level 2 it is 3, logged as Level
        // 3.
        int level = upgrade == null ? 1 : (int)upgrade.level + 1;
		exp = CostsManager.get_exp_for_seconds(DataListBase<SkillsList, UpgradeBaseclass>.get_by_id(item_id).get_total_stage_length(level));
		UpgradeBaseclass research = DataListBase<SkillsList, UpgradeBaseclass>.get_by_id(item_id);
        
		RtsHash.add_user_exp(json, exp);
		Config.gui_manager.spawn_float_text_world("+" + exp, object_transform.position, Config.c_exp, 20);
        on_reseach_finish(DataListBase<SkillsList, UpgradeBaseclass>.get_by_id(item_id), level + 1);
		StatisticsManager.track_use_gold("Finish lab upgrade:" + base_class.item_name + ":" + research.get_param<string>("_item_name"), "Level " + level, gold);
		
		// An end_time of now and an empty extra_input make producing false in the returned state.
		Hashtable wJson = to_json_data();
		wJson["end_time"] = Config.scene.server_time;
		wJson["extra_input"] = string.Empty;

        if (Config.is_mobile == true)
        {
            MonoSingleton<NotificationManager>.Instance.cancel_local_notification(item_id.ToString());
        }

        return wJson;
    }
    
    /// <summary>
    /// Completes research only when it is running and its time is up; any other tick request is
    /// skipped.
    /// </summary>
    public override Hashtable process_local_tick(Hashtable json, RequestData RequestData) {
		Hashtable wJson = to_json_data();

		if (producing && calced_end_time <= 0) {
			int item_id = int.Parse(extra_input);
			UpgradesManager.add_upgrade(json, item_id);
            UserUpgrade upgrade = UpgradesManager.get_upgrade(item_id);
            int level = upgrade == null ? 1 : (int)upgrade.level + 1;
            // Caps level at max_level - 1 for the experience lookup: with max_level 5 and a record
            // at level 4, level 5 becomes 4.
            if (upgrade != null && level >= upgrade.baseclass.max_level)
            {
                level = upgrade.baseclass.max_level - 1;
            }

			int exp = CostsManager.get_exp_for_seconds(DataListBase<SkillsList, UpgradeBaseclass>.get_by_id(item_id).get_total_stage_length(level));
			RtsHash.add_user_exp(json, exp);
			Config.gui_manager.spawn_float_text_world("+" + exp, object_transform.position, Config.c_exp, 20);
            on_reseach_finish(DataListBase<SkillsList, UpgradeBaseclass>.get_by_id(item_id), level + 1);

			wJson["end_time"] = Config.scene.server_time;
			wJson["extra_input"] = string.Empty;
			return wJson;
		}

		RequestData.skip();
		return null;
	}
    
    /// <summary>
    /// Skips when no time remains, or when check_speedup already queued finish_produce.
    /// </summary>
    public override Hashtable process_local_speedup(Hashtable json, RequestData request_data)
    {
		if (calced_end_time <= 0)
        {
			request_data.skip();
			return null;
		}

        if (check_speedup() == true)
        {
            request_data.skip();
            return null;
        }

        // Otherwise the whole gold balance is turned into seconds, gold in json is set to 0, and
        // end_time moves that many seconds earlier. If the gold buys 600 seconds and 1000 remain,
        // 400 remain afterward.
        int secondsOverall = 0;
        int[] produceCosts = base_class.get_param<int[]>("_produce_time_costs");
        if (produceCosts != null)
        {
            secondsOverall = CostsManager.get_seconds_for_gold((int)Config.app_user.gold, SharedConfig.time_ranges, produceCosts);
        }
        else
        {
            secondsOverall = CostsManager.get_seconds_for_gold((int)Config.app_user.gold);
        }

		(json["user"] as Hashtable)["gold"] = 0;
        Hashtable wJson = to_json_data();
		wJson["end_time"] = (int)wJson["end_time"] - secondsOverall;
		int item_id = (int)request_data.data["item_id"];
        int scheduleTime = calced_end_time - secondsOverall;

        if (Config.is_mobile == true)
        {
            // Research reschedules the upgrade notification for the new remaining time; a building
            // upgrade schedules the building notification instead, keyed by item_id.
            if (producing == true)
            {
                UpgradeBaseclass upgrade = DataListBase<SkillsList, UpgradeBaseclass>.get_by_id(item_id);
                UserUpgrade userUpgrade = UpgradesManager.get_upgrade(item_id);
                int level = (userUpgrade == null) ? 0 : (int)userUpgrade.level;

                MonoSingleton<NotificationManager>.Instance.schedule_local_notification(
                scheduleTime,
                LanguageManager.get_key("notification_unit_is_upgraded", LanguageManager.get_key(upgrade.name)),
                    upgrade.class_id.ToString(),
                    UnityEngine.CalendarUnit.Era,
                    2);

                StatisticsManager.track_use_gold("Speed up lab upgrade:" + base_class.item_name + ":" + upgrade.get_param<string>("_item_name"), "Level " + level, (int)Config.app_user.gold);
            }
            else
            {
                MonoSingleton<NotificationManager>.Instance.schedule_local_notification(
                scheduleTime,
                LanguageManager.get_key("notification_building_is_upgraded", LanguageManager.get_key(this.get_produce_class().name)),
                item_id.ToString(), UnityEngine.CalendarUnit.Era, 3);
            }
        }

		return wJson;
	}

    private void on_reseach_finish(UpgradeBaseclass bc, int level)
    {
        if (Config.is_mobile == true)
        {
            return;
        }
    }
	
	protected override void play_select_sound() {
		MonoSingleton<SoundManager>.Instance.play("select_military_building", object_transform.position);
	}
    
	/// <summary>
	/// A building upgrade defers to the base check. During research, if the user can pay the
	/// default price for the remaining time, finish_produce is queued and true is returned.
	/// </summary>
	protected override bool check_speedup() {
		if (producing == false)
        {
			return base.check_speedup();
		}

		int price = CostsManager.get_gold_for_seconds(calced_end_time);
		if (price <= (int)Config.app_user.gold) {
			finish_produce();
			return true;
		}

		return false;
	}
    
	/// <summary>
	/// Research speedups send the current upgrade id, so extra_input must hold a number whenever
	/// is_upgrading is false.
	/// </summary>
	public override void speed_up() {
		if (is_upgrading) {
			base.speed_up();
		} else {
			Config.request_queue.add_queued_command("speedup", new Hashtable {
				{ "object_id", id },
				{ "item_id", int.Parse(extra_input) }
			});
		}
	}
}
