/*
 * Base class for analytics services. It keeps the one-time init guard, decides from the service's
 * config whether it is enabled, and holds shared label helpers (gender, age cohort, rating cohort,
 * zero padding) for subclasses building event names. Most track_ methods are empty virtuals, so a
 * service sends only the events it overrides. track_level_up works out the gold reward here and
 * passes it to track_spice_income.
 */
using System;
using socialapi;

namespace Statistics
{
	public abstract class StatisticalService : IStatisticService
	{
		protected const string GENDER_MALE = "Male";
		protected const string GENDER_FEMALE = "Female";
		protected const string GENDER_UNKNOWN = "Unknown";

		/// <summary>
		/// Checked in order, and the first cohort that contains the age wins. Ages outside 0 to 999
		/// match none and get the Unknown label.
		/// </summary>
		protected static AgeCohort[] age_chohorts = new AgeCohort[]
		                                            {   new AgeCohort(0, 12, "0-12"),
			                                            new AgeCohort(13, 17, "13-17"),
			                                            new AgeCohort(18, 24, "18-24"),
			                                            new AgeCohort(25, 29, "25-29"),
			                                            new AgeCohort(30, 34, "30-34"),
			                                            new AgeCohort(35, 39, "35-39"),
			                                            new AgeCohort(40, 49, "40-49"),
			                                            new AgeCohort(50, 64, "50-64"),
			                                            new AgeCohort(65, 999, "65+")
		                                            };

		protected abstract void DoInit();

		/// <summary>
		/// DoInit runs at most once, and only when enabled. A disabled service stays uninited and
		/// can be tried again later.
		/// </summary>
		public void Init()
		{
			if (enabled && !inited)
			{
				DoInit();
				inited = true;
			}
		}

		private bool _inited = false;
		public bool inited
		{
			get { return _inited; }
			// Once set to true, any further assignment throws, so the flag cannot be reset.
			set { if (_inited) throw new Exception("Service already inited !"); _inited = value; }
		}

		public abstract void reset();

		public virtual void update_ab() { }

		public abstract bool debug { set; }

		public virtual void on_launch() { }

		public abstract string session_id { set; }

		public abstract void add_debug_info(System.Collections.Hashtable data);

		public abstract void update_user_id(string user_id);

		public virtual bool enabled
		{
			get
			{
				// Example: a mask of 6 with role 2 gives 2 & 6 = 2, which disables the service.
				// Testers are always excluded. Config must hold a bool "enabled".
				return !Config.app_user.is_tester && (bool)config["enabled"] &&
					(!config.ContainsKey("ignored_users_role_mask") || ((int)config["ignored_users_role_mask"] & Config.app_user.role) == 0);
			}
		}

		protected abstract System.Collections.Hashtable config { get; }

		protected virtual string get_user_sex(SocApiUser user)
		{
			// The social user's sex value is matched as text: "2" means male, "1" means female,
			// and anything else is unknown.
			if (user.sex == "2")
				return GENDER_MALE;
			else if (user.sex == "1")
				return GENDER_FEMALE;
			return GENDER_UNKNOWN;
		}

		protected string get_user_age_chohort(int age)
		{
			foreach (var chohort in age_chohorts)
			{
				if (chohort.IsInChohort(age))
					return chohort.Name;
			}

			return GENDER_UNKNOWN;
		}

		protected string user_rating_chohort
		{
			get
			{
				// Buckets of 200: rating 450 gives 449 / 200 = 2, labelled "401-600". Rating 200
				// gives "1-200", and rating 0 also gives "1-200" because integer division
				// truncates toward zero.
				var first_chohort_number = ((int)Config.app_user.rating - 1) / 200;
				return (200 * first_chohort_number + 1) + "-" + (200 * (first_chohort_number + 1));
			}
		}

		protected string get_number_string(int number, int max_length)
		{
			// Left-pads with zeros up to max_length, so (7, 2) gives "07". Numbers already that
			// long are returned unchanged.
			var number_length = number.ToString().Length;
			var zeros_count = max_length - number_length;
			var zeros_string = string.Empty;
			for (;zeros_count > 0; zeros_count--)
				zeros_string += '0';
			return zeros_string + number;
		}

		public abstract void track_payment(string key, string item_id, float real, int virt);

		public float conversion_rate
		{
			// Without a "conversion_rate" key, the rate is 1 and amounts are passed through
			// unscaled.
			get { return config.ContainsKey("conversion_rate") ? float.Parse(config["conversion_rate"].ToString()) : 1f; }
		}

		public virtual void track_spice_income(string source_name, string source_type, float value) { }

		public void track_level_up(int level)
		{
			// Levels without their own reward row fall back to the "default" row, which must
			// exist.
			var level_key = SharedConfig.levels_rewards.ContainsKey(level.ToString()) ? level.ToString() : "default";
			var row = SharedConfig.levels_rewards[level_key] as System.Collections.Hashtable;
			var reward = row["reward"] as RewardData;
			var drop = Config.reward_manager.get_drop("pick", reward, 1f);
			if (drop.ContainsKey("gold"))
			{
				var reward_value = float.Parse(drop["gold"].ToString());
				// The source type passed here already begins with "Spice Income:", and overrides
				// may add their own prefix to it.
				track_spice_income(level_key, "Spice Income:Level Ups", reward_value);
			}
		}

		public virtual void track_user_selected_skill(Baseclass unit, int skill_index, int skills_available) { }

		public virtual void track_user_pvp_battle() { }

		public virtual void track_quest_completed(QuestBase quest) { }

		public virtual void track_time_event(string event_name, int minute, int value = 1) { }

		public virtual void track_in_game_at_minute(int minute) { }

		public virtual void track_gift_send(string gift_name) { }

		public virtual void track_finish_hg(string building_name, int rating) { }

		public virtual void track_tutorial_step(string step_name) { }

		public virtual void track_tutorial_step_detailed(string step_name) { }

		public virtual void track_tutorial_finished(int seconds) { }

		public virtual void track_use_gold(string action, string action_target, int gold_spent) { }

		public virtual void track_training_attack(int gold_spent = 0) { }

		public virtual void track_produced_unit(Baseclass unit) { }

		public virtual void track_start_pve(int level_id) { }

		public virtual void track_pve_end(int level_id) { }

		public virtual void track_create_hero(Baseclass hero) { }

		public virtual void track_action_used(string action_name, string action_stage, int gold_spent) { }

		public virtual void track_use_item(Baseclass item, int count) { }

		public virtual void track_item_collected(Baseclass item, int count, string source) { }

		public virtual void track_soc_user_info() { }

		public virtual void track_inventory_action(string action) { }

		public virtual void track_hero_level_up(HeroItem hero) { }

		public virtual void track_hero_power_up(HeroItem hero, bool is_forced, bool is_successful) { }

		public virtual void track_start_building(string building_name) { }

		public virtual void track_finish_building(string building_name, int rating) { }

		public virtual void track_action_showed(System.Collections.Hashtable data) { }

		public virtual void track_action_used(System.Collections.Hashtable data) { }

		public virtual void track_apps_flyer_attribution(System.Collections.Hashtable data) { }

		public virtual void track_validation_payment(object data, System.Collections.Hashtable good) { }

		public virtual void track_notification_switched(bool is_switched_on) { }

		public virtual void track_quest_started(QuestBase quest) { }

		public virtual void track_social_connect(string social_network) { }

		public virtual void track_app_start(bool install) { }
	}
}
