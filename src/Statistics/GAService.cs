/*
 * Turns game actions into GA design events: each track_ method builds a colon-separated event name
 * from config, user and battle state, and sends it through custom_event. DoInit sets the keys,
 * build string and custom user id mode from HardConfig.statistic_ga. Init on the base class runs
 * it only when the service is enabled. Several events bucket raw numbers (destruction percent, HQ
 * level, player level, memory, screen size) into fixed labels, so that values can be grouped by
 * name. add_debug_info reports and clears events that failed to send.
 */
using UnityEngine;

namespace Statistics
{
	public class GAService : StatisticalService
	{
		public GAService()
		{
		}

		protected override System.Collections.Hashtable config
		{
			get { return HardConfig.statistic_ga; }
		}

		protected override void DoInit()
		{
			string gameKey = (string) config["game_key"];
			string secretKey = (string) config["secret_key"];
			GA.SettingsGA.SetKeys(gameKey, secretKey);
			GA.SettingsGA.Build = HardConfig.version.ToString();
			GA.SettingsGA.CustomUserID = true;
		}

		public override void reset()
		{
		}

		public override void update_user_id(string user_id)
		{
			GA.SettingsGA.SetCustomUserID(user_id);
		}

		public override string session_id
		{
			set { GA.API.GenericInfo.SetSessionUUID(value); }
		}

		public override bool debug
		{
			set
			{
				GA.SettingsGA.DebugMode = value;
				GA.SettingsGA.DebugAddEvent = value;
			}
		}

		public void invite_event(string[] user_ids)
		{
			GA.API.Design.NewEvent("Friend Invite:Invite", user_ids.Length);
		}

		public override void update_ab()
		{
			// Appending the upper-cased AB group to the build splits events by test group, for
			// example build 12 with group "b" becomes "12B".
			GA.SettingsGA.Build = HardConfig.version.ToString() + Config.app_user.ab_group.ToUpper();
		}

		public override void on_launch()
		{
			if (!string.IsNullOrEmpty(socialapi.DORDAVIOSocApi.api.ad))
				GA.API.Design.NewEvent("Tutorial:Step 00 Banner Clicked");

			if (Config.first_run && !string.IsNullOrEmpty(socialapi.DORDAVIOSocApi.api.unique_invite_tag))
				GA.API.Design.NewEvent("Friend Invite:Response", 1);

			var soc_api_user = socialapi.DORDAVIOSocApi.socApiUser;
			if (soc_api_user != null)
				track_user_by_gender_and_age(get_user_sex(soc_api_user), soc_api_user.age);
			else
				track_user_by_gender_and_age(GENDER_UNKNOWN, 0);
		}

		public void track_user_by_gender_and_age(string gender, int age)
		{
			GA.API.Design.NewEvent("User:" + gender + ":Age:" + get_user_age_chohort(age));
		}

		public void track_user_transaction_by_gender_and_age(string gender, int age, float value)
		{
			GA.API.Design.NewEvent("Transaction:" + gender + ":Age:" + get_user_age_chohort(age), value);
		}

		public override void track_payment(string key, string item_id, float real, int virt)
		{
		}

		public void custom_event(string event_structure)
		{
			GA.API.Design.NewEvent(event_structure);
		}

		public void custom_event(string event_structure, float value)
		{
			GA.API.Design.NewEvent(event_structure, value);
		}

		public void custom_event(string event_name, string department, float value)
		{
			// The name is appended to the department only when it is non-empty. ("5", "Tutorial")
			// sends "Tutorial:5", and ("", "Tutorial") sends "Tutorial".
			GA.API.Design.NewEvent(department + (!string.IsNullOrEmpty(event_name) ? ":" + event_name : string.Empty), value);
		}

		public void custom_event(string event_name, string department)
		{
			GA.API.Design.NewEvent(department + (!string.IsNullOrEmpty(event_name) ? ":" + event_name : string.Empty));
		}

		public override void track_user_selected_skill(Baseclass unit, int skill_index, int skills_available)
		{
			// The last part of the department is the runtime type name of a fresh instance, not
			// the item name.
			string department = "Selected Skill:Of " + skills_available + ":" + unit.get_new_class_instance().GetType().Name;
			custom_event((skill_index + 1).ToString(), department);
		}

		public override void track_user_pvp_battle()
		{
			string left_label = string.Empty;
			// Sends the destruction bucket only for the player's second through fifth PVP battles
			// (a count of 1 to 4 before this one).
			if (Config.app_user.pvp_battles_number > 0 && Config.app_user.pvp_battles_number < 5)
			{
				// Quarter buckets by rounding up: 60% gives 2.4, which rounds up to 3, giving
				// "51-75%". Exactly 0% gives case 0, which shares the first bucket.
				switch (Mathf.CeilToInt(DestructionManager.percents / 25.0f))
				{
					case 0:
					case 1:
						left_label = "0-25%";
						break;
					case 2:
						left_label = "26-50%";
						break;
					case 3:
						left_label = "51-75%";
						break;
					case 4:
						left_label = "76-100%";
						break;
				}

				custom_event(left_label, "PVP Attacks:PVP " + (Config.app_user.pvp_battles_number + 1));
			}

			left_label = Config.current_user.is_fake_user ? "Bot Attacked" : "User Attacked";
			custom_event(left_label, "Attacks:HQ Level " + Config.app_user.hq_level);

			if (!Config.current_user.is_fake_user)
			{
				// This per-HQ destruction event is sent only against real users, and is skipped
				// for members of the clan named here.
				if (!Config.app_user.has_clan || Config.app_user.ClanUser.ClanName != "TOTENKOPF")
					custom_event("HQ Level " + Config.app_user.hq_level, "PVP Attacks:By HQ Level", DestructionManager.percents);
			}

			custom_event("Attacker HQ Level " + Config.app_user.hq_level, "PVP Attacks:Resources:Stolen", AttackManager.Instance.stolen_loot);
			custom_event("Stars " + DestructionManager.stars, "PVP Attacks:By Attacker HQ Level:HQ Level " + Config.app_user.hq_level +
			             ":Defender HQ Level " + Config.current_user.hq_level, 1);
			custom_event("Percents", "PVP Attacks:By Attacker HQ Level:HQ Level " + Config.app_user.hq_level +
			             ":Defender HQ Level " + Config.current_user.hq_level, DestructionManager.percents);

			custom_event(user_rating_chohort, "PVP Attacks:By Rating Chohorts");

			foreach (var hero in AttackManager.Instance.get_heroes_used_by_player(0))
				custom_event("HQ Level " + Config.app_user.hq_level, "PVP Attacks:Hero Usage:" + hero.BaseClass.item_name);
		}

		public override void track_spice_income(string event_name, string department, float value)
		{
			custom_event(event_name, "Spice Income:" + department, value);

			// HQ levels are zero-padded to two digits, for example 7 becomes "07", so the labels
			// sort as text.
			var hall_level = (int)Config.app_user.hq_level >= 10 ? Config.app_user.hq_level.ToString() : "0" + Config.app_user.hq_level;
			custom_event(event_name, "Spice Income By HQ:HQ Level " + hall_level + ":" + department, value);

			// Level cohorts of five: level 12 gives (11 / 5) * 5 + 1 = 11, labelled "11-15". Level
			// 3 gives "01-05".
			var first_chohort_number = ((int)Config.app_user.level - 1) / 5 * 5 + 1;
			var last_chohort_number = first_chohort_number + 4;
			var first_chohort_number_string = first_chohort_number >= 10 ? first_chohort_number.ToString() : "0" + first_chohort_number;
			var last_chohort_number_string = last_chohort_number >= 10 ? last_chohort_number.ToString() : "0" + last_chohort_number;
			var level_name = first_chohort_number_string + "-" + last_chohort_number_string;
			custom_event(event_name, "Spice Income By Level:Level " + level_name + ":" + department, value);
		}

		public override void track_quest_completed(QuestBase quest)
		{
			if (quest.IsDailyQuest)
				custom_event(quest.base_class.get_param<string>("_item_name") + ":" + ((DailyQuestBase) quest).difficulty + ":completed",
				             "Daily Quest");
			else
				custom_event(quest.base_class.get_param<string>("_item_name") + ":completed", "Quest");


			if (TutorialManager.is_after_tutorial_time && quest.IsQuest)
				custom_event("Completed " + quest.base_class.get_param<string>("_item_name"), "Time Events:Minute " + TutorialManager.after_tutorial_minute, 1);

			var rewards = quest.base_class.rewards;
			if (rewards == null) return;
			// Spice income is sent only when the reward's drop contains gold.
			var drop = Config.reward_manager.get_drop("complete", rewards, 1f);
			if (drop.ContainsKey("gold"))
			{
				var reward_value = float.Parse(drop["gold"].ToString());
				custom_event(quest.base_class.get_param<string>("_item_name"), "Spice Income:" + (quest.IsAchievement ? "Achievements" : "Quests"), reward_value);
			}
		}

		public override void track_tutorial_step_detailed(string event_name)
		{
			// Memory is rounded up to a multiple of 256 MB: 3000 gives ceil(11.72) = 12, so 3072.
			// A reported size of 0 is labelled Unknown.
			var memory_size = (int) Mathf.Ceil(SystemInfo.systemMemorySize / 256.0f) * 256;
			var memory_size_label = memory_size == 0 ? GENDER_UNKNOWN : memory_size.ToString();
			custom_event(event_name, "Tutorial Completion:By Memory Size:" + memory_size_label);

			var screen_physical_diagonal_size = 0.0f;
			if (Screen.dpi != 0)
			{
				// Example: 1920x1080 at 401 dpi is about 4.79 by 2.69 inches, a diagonal of 5.49,
				// rounded to 5.5 and labelled "5,0-5,9". A value of 5.96 rounds up to 6.0 and
				// moves to the 6 bucket.
				var window_size = new Vector2((Screen.currentResolution.width) / Screen.dpi,
				                              Screen.currentResolution.height / Screen.dpi);
				screen_physical_diagonal_size = window_size.magnitude;
				screen_physical_diagonal_size = Mathf.Round(screen_physical_diagonal_size * 10) / 10; //round to the nearest tenth
			}
			string screen_physical_diagonal_size_label = null;
			if (screen_physical_diagonal_size == 0)
				screen_physical_diagonal_size_label = GENDER_UNKNOWN;
			else
				screen_physical_diagonal_size_label = Mathf.FloorToInt(screen_physical_diagonal_size) + ",0-" +
					Mathf.FloorToInt(screen_physical_diagonal_size) + ",9";
			
			custom_event(event_name, "Tutorial Completion:By Screen Diagonal:" + screen_physical_diagonal_size_label);

			custom_event(event_name, "Tutorial Completion:By Resolution:" + Screen.currentResolution.width + "x" + Screen.currentResolution.height);
		}

		public override void add_debug_info(System.Collections.Hashtable data)
		{
			// Data is added only when some events failed. The counters are cleared afterwards, so
			// each failure is reported once.
			if (GA_Queue.FailedEventsNumber > 0)
			{
				data["GameAnalytics"] = new System.Collections.Hashtable()
				{
					{ "Failed events number", GA_Queue.FailedEventsNumber },
					{ "Failed events data", GA_Queue.FailedEventsData }
				};
				GA_Queue.ClearDebugInfo();
			}
		}

		public override void track_start_pve(int level_id)
		{
			custom_event("misson_" + level_id + ":hall" + Config.app_user.hq_level + ":Start", "Pve");
		}

		public override void track_pve_end(int level_id)
		{
			// A mission counts as completed at 50% destruction or with the HQ destroyed. Otherwise
			// it is abandoned if the player ended it, and failed if not.
			if (DestructionManager.percents >= 50 || DestructionManager.hq_destoyed)
				custom_event("misson_" + level_id + ":hall" + Config.app_user.hq_level + ":Completed", "Pve");
			else if (AttackManager.Instance.manual_end)
				custom_event("misson_" + level_id + ":hall" + Config.app_user.hq_level + ":Abandoned", "Pve");
			else
				custom_event("misson_" + level_id + ":hall" + Config.app_user.hq_level + ":Failed", "Pve");

			foreach (var hero in AttackManager.Instance.get_heroes_used_by_player(0))
				custom_event("HQ Level " + Config.app_user.hq_level, "PVE Attacks:Hero Usage:" + hero.BaseClass.item_name);
		}

		public override void track_hero_power_up(HeroItem hero, bool is_forced, bool is_successful)
		{
				custom_event("Level " + hero.PowerUp, "Hero:Use powerup" + (is_forced ? "(gold)" : "(item)"));
				custom_event("HQ Level " + Config.app_user.hq_level, "Hero:Use Power Up By HQ Level");
				custom_event((is_successful ? "Success" : "Fail"), "Hero:Use Power Up By Hero Level:Level " + hero.PowerUp);
		}

		public override void track_time_event(string event_name, int minute, int value = 1)
		{
			custom_event(event_name, "Time Events:Minute " + minute, value);
		}

		public override void track_in_game_at_minute(int minute)
		{
			custom_event(minute.ToString(), "Time Events:In Game At Minute");
		}

		public override void track_gift_send(string gift_name)
		{
			custom_event(gift_name, "friend_gift");
		}

		public override void track_tutorial_step(string step_name)
		{
			custom_event(step_name, "Tutorial");
		}

		public override void track_tutorial_finished(int seconds)
		{
			// Seconds become minutes rounded up to hundredths: 125 s gives 2.0833, so 2.09.
			custom_event("Tutorial Finished In", "Time Events", Mathf.Ceil((seconds / 60.0f) * 100f) / 100f);
		}

		public override void track_use_gold(string event_name, string action_target, int gold_cost)
		{
			custom_event(action_target, "Use gold:" + event_name, gold_cost);
		}

		public override void track_training_attack(int gold_spent)
		{
			custom_event(gold_spent <= 0 ? "Free Attack" : "Paid Attack", "Training Attacks");
		}

		public override void track_produced_unit(Baseclass unit)
		{
			custom_event("hall" + Config.app_user.hq_level + ":" + unit.item_name + ":l" + UpgradesManager.get_unit_level(unit), "Produce");
		}

		public override void track_create_hero(Baseclass hero)
		{
			custom_event(hero.item_name, "Hero:Create");
		}

		public override void track_use_item(Baseclass item, int count)
		{
			custom_event(item.item_name, "Items:Use", count);
		}

		public override void track_item_collected(Baseclass item, int count, string source)
		{
			custom_event(item.item_name, "Items:Received From " + source + ":HQ Level " + get_number_string((int)Config.app_user.hq_level, 2), count);
		}

		public override void track_inventory_action(string action)
		{
			custom_event(action, "Inventory");
		}

		public override void track_hero_level_up(HeroItem hero)
		{
			custom_event("Level " + hero.Level, "Hero:Level up");
		}

		public override void track_finish_building(string building_name, int rating)
		{
			custom_event(building_name, "Finish Build:Rating" + rating);
		}

		public override void track_start_building(string building_name)
		{
			custom_event(building_name, "Start Build:");
		}

		public override void track_action_showed(System.Collections.Hashtable data)
		{
			// The parts go in a fixed order: action name, optional stage, "Showed", then the
			// product and bonus keys when present.
			string left_label = "Actions:" + data["action_name"];
			if (data.ContainsKey("action_stage") && data["action_stage"] != null)
				left_label += ":" + data["action_stage"];
			left_label += ":Showed";
			if (data.ContainsKey("product_key"))
				left_label += ":" + data["product_key"];
			if (data.ContainsKey("product_bonus_key"))
				left_label += ":" + data["product_bonus_key"];

			custom_event(left_label);
		}

		public override void track_action_used(System.Collections.Hashtable data)
		{
			string left_label = "Actions:" + data["action_name"];
			var value = 0f;
			if (data.ContainsKey("action_stage") && data["action_stage"] != null)
				left_label += ":" + data["action_stage"];
			if (data.ContainsKey("product_key"))
				left_label += ":Bought:" + data["product_key"];
			if (data.ContainsKey("product_bonus_key"))
				left_label += ":" + data["product_bonus_key"];
			if (data.ContainsKey("real_spent"))
			{
				// Real money is scaled by conversion_rate and floored, for example 1.99 at rate
				// 100 gives 199. If gold_spent is also present, the gold value overwrites this.
				value = Mathf.FloorToInt(float.Parse(data["real_spent"].ToString()) * conversion_rate);
				if (!data.ContainsKey("product_key"))
					left_label += ":Spent Cents";
			}
			
			if (data.ContainsKey("gold_spent"))
			{
				value = (int) data["gold_spent"];
				left_label += ":Spice Spent";
			}

			custom_event(left_label, value);
		}

		public override void track_quest_started(QuestBase quest)
		{
			if (quest.IsDailyQuest)
				custom_event(quest.base_class.get_param<string>("_item_name") + ":" + ((DailyQuestBase)quest).difficulty + ":started",
				             "Daily Quest");
		}

		public override void track_notification_switched(bool is_switched_on)
		{
			custom_event(is_switched_on ? "Switched On" : "Switched Off", "Notifications");
		}
	}
}
