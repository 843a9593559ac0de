/*
 * Turns game events into DeltaDNA analytics events: each public tracking method reads game state
 * from singletons such as Config, DestructionManager and AttackManager, fills an EventBuilder with
 * named parameters and hands it to trigger_event. trigger_event appends the configured platform
 * tag when one exists and passes the event to the SDK singleton. DoInit must run before events are
 * triggered, because it pushes settings, the client version and the URLs from the config hashtable
 * into the SDK and then calls Init. on_launch keeps the SDK user ID in step with the social
 * network user ID and decides whether to send a newPlayer event. Some methods call each other, so
 * one game action can emit several events in a fixed order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using socialapi;
using UnityEngine;

namespace Statistics {
	using DeltaDNA;

	public class DeltaDNAService : StatisticalService {
		/// <summary>
		/// Event parameter names sent to the analytics backend; the string values are the keys the
		/// backend receives, so renaming a value changes the reported schema even though the
		/// constant name stays the same.
		/// </summary>
		private const string PARAM_TRANSACTION_NAME = "transactionName";
		private const string PARAM_PRODUCT_ID = "productID";
		private const string PARAM_TRANSACTION_TYPE = "transactionType";
		private const string PARAM_PRODUCTS_SPENT = "productsSpent";
		private const string PARAM_PRODUCTS_RECEIVED = "productsReceived";
		private const string PARAM_USER_LEVEL = "userLevel";
		private const string PARAM_HQ_LEVEL = "hqLevel";

		private const string PARAM_BIRTH_YEAR = "birthYear";
		private const string PARAM_GENDER = "gender";
		private const string PARAM_AB_GROUP = "abGroup";
		private const string PARAM_RECIPIENTS = "recipients";
		private const string PARAM_UNIQUE_TRACKING = "uniqueTracking";
		private const string PARAM_PLATFORM = "platform";
		private const string PARAM_INVITE_TYPE = "inviteType";
		private const string PARAM_NUMBER_OF_AVAILABLE_SKILLS = "numberOfAvailableUnitSkills";
		private const string PARAM_UNIT_NAME = "unitName";
		private const string PARAM_SELECTED_SKILL_INDEX = "selectedSkillIndex";
		private const string PARAM_SPICE_INCOME_SOURCE_TYPE = "spiceIncomeSourceType";
		private const string PARAM_SPICE_INCOME_SOURCE_NAME = "spiceIncomeSourceName";
		private const string PARAM_VIRTUAL_CURRENCY_AMOUNT = "virtualCurrencyAmount";
		private const string PARAM_VIRTUAL_CURRENCY_TYPE = "virtualCurrencyType";
		private const string PARAM_VIRTUAL_CURRENCY_NAME = "virtualCurrencyName";
		private const string PARAM_PVP_ATTACK_NUMBER = "pvpAttackNumber";
		private const string PARAM_IS_BOT_ATTACK = "isBotAttack";
		private const string PARAM_ATTACK_DESCTRUCTION_PERCENTS = "attackDestructionPercents";
		private const string PARAM_ESSENCE_STOLEN = "essenceStolen";
		private const string PARAM_ESSENCE_SPENT = "essenceSpent";
		private const string PARAM_DEFENDER_HQ_LEVEL = "defenderHqLevel";
		private const string PARAM_BATTLE_STARS = "battleStars";
		private const string PARAM_USER_RATING_COHORT = "userRatingChohort";
		private const string PARAM_IS_ACHIEVEMENT = "isAchievement";
		private const string PARAM_QUEST_NAME = "questName";
		private const string PARAM_MINUTES_SINCE_TUTORIAL = "minutesSinceTutorial";
		private const string PARAM_AFTER_TUTORIAL_ACTION = "afterTutorialAction";
		private const string PARAM_AFTER_TUTORIAL_ACTION_VALUE = "afterTutorialActionValue";
		private const string PARAM_FINISHED_BUILDING_NAME = "finishedBuildingName";
		private const string PARAM_FINISHED_BUILDING_WITH_RATING = "finishedBuildingWithRating";
		private const string PARAM_GIFT_NAME = "giftName";

		private const string PARAM_TUTORIAL_STEP_NAME = "tutorialStepName";
		private const string PARAM_TUTORIAL_FINISH_TIME = "tutorialFinishTime";
		private const string PARAM_ACTION = "action";
		private const string PARAM_ACTION_TARGET = "actionTarget";
		private const string PARAM_UNIT_LEVEL = "unitLevel";
		private const string PARAM_PVE_MISSION_ID = "pveMissionID";
		private const string PARAM_HERO_POWER_UP_LEVEL = "heroPowerUpLevel";
		private const string PARAM_IS_HERO_POWER_UP_FORCED = "isHeroPowerUpForced";
		private const string PARAM_IS_FIRST_RUN = "isFirstRun";

		private const string PARAM_ITEM_TYPE = "itemType";
		private const string PARAM_ITEM_NAME = "itemName";
		private const string PARAM_ITEM_ID = "itemID";
		private const string PARAM_ITEM_AMOUNT = "itemAmount";
		private const string PARAM_IS_COUNTLESS = "isCountless";
		private const string PARAM_RARITY_LEVEL = "rarityLevel";

		private const string PARAM_USER_COUNTRY = "userCountry";

		private const string PARAM_SOURCE = "source";

		private const string PARAM_IS_INVITE_ACCEPTED = "isInviteAccepted";
		private const string PARAM_SENDER_ID = "senderID";
		private const string PARAM_MISSION_NAME = "missionName";
		private const string PARAM_MISSION_ID = "missionID";
		private const string PARAM_IS_TUTORIAL = "isTutorial";
		private const string PARAM_REWARD = "reward";
		private const string PARAM_REWARD_PRODUCTS = "rewardProducts";
		private const string PARAM_REWARD_NAME = "rewardName";
		private const string PARAM_IS_PVE = "isPve";
		private const string PARAM_IS_SUCCESSFUL = "isSuccessful";
		private const string PARAM_UNIT_ID = "unitID";
		private const string PARAM_ACTION_STAGE = "actionStage";
		private const string PARAM_REAL_CURRENCY2 = "realCurrency2";
		private const string PARAM_SPICE_AMOUNT = "spiceAmount";
		private const string PARAM_SPICE_BONUS_AMOUNT = "spiceBonusAmount";
		private const string PARAM_PRODUCT_KEY = "productKey";
		private const string PARAM_PRODUCT_BONUS_KEY = "productBonusKey";
		private const string PARAM_IS_PAYER = "isPayer";

		/// <summary>
		/// Attribution fields, filled only by track_apps_flyer_attribution from keys of the
		/// attribution hashtable it is given.
		/// </summary>
		private const string PARAM_AF_ATTR_STATUS = "afAttrStatus";
		private const string PARAM_AF_ATTR_MESSAGE = "afAttrMessage";
		private const string PARAM_AF_ATTR_MEDIA_SOURCE = "afAttrMediaSource";
		private const string PARAM_AF_ATTR_CAMPAIGN = "afAttrCampaign";
		private const string PARAM_AF_ATTR_CLICK_ID = "afAttrClickID";
		private const string PARAM_AF_ATTR_SITE_ID = "afAttrSiteID";
		private const string PARAM_AF_ATTR_SUB_1 = "afAttrSub1";
		private const string PARAM_AF_ATTR_SUB_2 = "afAttrSub2";
		private const string PARAM_AF_ATTR_SUB_3 = "afAttrSub3";
		private const string PARAM_AF_ATTR_SUB_4 = "afAttrSub4";
		private const string PARAM_AF_ATTR_SUB_5 = "afAttrSub5";
		private const string PARAM_AF_ATTR_CLICK_TIME = "afAttrClickTime";
		private const string PARAM_AF_ATTR_INSTALL_TIME = "afAttrInstallTime";
		private const string PARAM_AF_ATTR_AGENCY = "afAttrAgency";
		private const string PARAM_AF_ATTR_IS_FACEBOOK = "afAttrIsFacebook";
		private const string PARAM_AF_ATTR_ADGROUP_NAME = "afAttrAdgroupName";
		private const string PARAM_AF_ATTR_ADGROUP_ID = "afAttrAdgroupID";
		private const string PARAM_AF_ATTR_CAMPAIGN_ID = "afAttrCampaignID";
		private const string PARAM_AF_ATTR_ADSET_NAME = "afAttrAdsetName";
		private const string PARAM_AF_ATTR_ADSET_ID = "afAttrAdsetID";
		private const string PARAM_AF_ATTR_AD_ID = "afAttrAdID";
		private const string PARAM_ACQUISITION_CHANNEL = "acquisitionChannel";
		private const string PARAM_IS_DAILY_QUEST = "isDailyQuest";
		private const string PARAM_DIFFICULTY = "difficulty";
		private const string PARAM_IS_ACCEPTED = "isAccepted";
		private const string PARAM_ESSENCE_AMOUNT = "essenceAmount";
		private const string PARAM_SOCIAL_NETWORK = "socialNetwork";
		private const string PARAM_USER_RATING = "userRating";
		private const string PARAM_IS_FORCED = "isForced";

		/// <summary>
		/// Fixed parameter values written into events; only the currency type, currency name,
		/// tracking tag, platform, invite type and reward name values are used in this class.
		/// </summary>
		private const string TRANSACTION_TYPE_PURCHASE = "PURCHASE";
		private const string REAL_CURRENCY_USD = "USD";
		private const string VIRTUAL_CURRENCY_TYPE_PREMIUM = "PREMIUM";
		private const string VIRTUAL_CURRENCY_TYPE_RESOURCE = "RESOURCE";
		private const string VIRTUAL_CURRENCY_NAME_SPICE = "SPICE";
		private const string VIRTUAL_CURRENCY_NAME_ESSENCE = "ESSENCE";

		private const string UNIQUE_TRACKING_TAG_NONE = "NONE";
		private const string PLATFORM_UNKNOWN = "UNKNOWN";
		private const string INVITE_TYPE_EMAIL = "EMAIL";
		private const string INVITE_TYPE_SOCIAL = "SOCIAL";
		private const string REWARD_NAME_PVE = "PVE";

		/// <summary>
		/// Public so callers can pass the same action value; track_use_item always sends it as the
		/// action.
		/// </summary>
		public const string ACTION_USE = "use";

		/// <summary>
		/// Maps the running Unity platform to the tag sent with inviteSent; both web player
		/// platforms map to "WEB", and any platform not listed here is reported as PLATFORM_UNKNOWN
		/// by invite_event.
		/// </summary>
		private readonly Dictionary<RuntimePlatform, string> platforms;

		public DeltaDNAService() {
			platforms = new Dictionary<RuntimePlatform, string>();
			platforms.Add(RuntimePlatform.WindowsWebPlayer, "WEB");
			platforms.Add(RuntimePlatform.OSXWebPlayer, "WEB");
			platforms.Add(RuntimePlatform.Android, "ANDROID");
			platforms.Add(RuntimePlatform.IPhonePlayer, "IOS");
		}

		/// <summary>
		/// Settings hashtable read by DoInit for its three keys and, separately, by the static
		/// platform property for its "platform" key.
		/// </summary>
		protected override Hashtable config { get { return HardConfig.statistic_delta_dna; } }


		/// <summary>
		/// Write-only; forwards the flag straight to the SDK settings and keeps no copy here.
		/// </summary>
		public override bool debug {
			set { Singleton<SDK>.Instance.Settings.DebugMode = value; }
		}

		/// <summary>
		/// Reads the API key and both URLs from config, then sets SDK options before calling Init;
		/// the settings have to be in place before Init for the SDK to start with them. A missing
		/// key or a value that is not a string gives null through the as cast.
		/// </summary>
		protected override void DoInit() {
			var api_key = config["api_key"] as string;
			var engage_url = config["engage_url"] as string;
			var collect_url = config["collect_url"] as string;

			// The SDK's own first-run newPlayer event is switched off because on_launch builds and
			// sends newPlayer itself, with the user level and A/B group added.
			Singleton<SDK>.Instance.Settings.OnFirstRunSendNewPlayerEvent = false;
			Singleton<SDK>.Instance.ClientVersion = HardConfig.version.ToString();
			// Uploads queued events in the background every 10 seconds.
			Singleton<SDK>.Instance.Settings.BackgroundEventUploadRepeatRateSeconds = 10;
			Singleton<SDK>.Instance.Init(api_key, collect_url, engage_url, null);
		}

		public override string session_id {
			set { Singleton<SDK>.Instance.SessionID = value; }
		}

		/// <summary>
		/// Adds birth year, gender and country code to an event, each only when known; any field
		/// that is unknown is left out rather than sent empty.
		/// </summary>
		private void add_user_soc_info(EventBuilder event_params) {
			// Any birth year other than the literal string "9999" is parsed with int.Parse, so a
			// value that is not numeric throws a FormatException here.
			if (socialapi.DORDAVIOSocApi.socApiUser.birthYear() != "9999") {
				event_params.AddParam(PARAM_BIRTH_YEAR, int.Parse(socialapi.DORDAVIOSocApi.socApiUser.birthYear()));
			}
			var userSex = get_user_sex(socialapi.DORDAVIOSocApi.socApiUser);
			if (userSex != GENDER_UNKNOWN) {
				event_params.AddParam(PARAM_GENDER, userSex);
			}
			// The country is converted to a code by CountryHelper; when the country is empty, or
			// the helper returns null or an empty string, no country parameter is added.
			if (!string.IsNullOrEmpty(socialapi.DORDAVIOSocApi.socApiUser.country)) {
				var country_code = CountryHelper.get_country_code(socialapi.DORDAVIOSocApi.socApiUser.country);
				if (!string.IsNullOrEmpty(country_code)) {
					event_params.AddParam(PARAM_USER_COUNTRY, country_code);	
				}
			}
		}

		/// <summary>
		/// Compares case-insensitively, so "Female" lowercases to "female" and returns
		/// GENDER_FEMALE in upper case; any other value, including an empty string, returns
		/// GENDER_UNKNOWN unchanged, which add_user_soc_info treats as "do not send".
		/// </summary>
		protected override string get_user_sex(SocApiUser user) {
			if (user.sex.ToLower() == "male") {
				return GENDER_MALE.ToUpper();
			}
			if (user.sex.ToLower() == "female") {
				return GENDER_FEMALE.ToUpper();
			}
			return GENDER_UNKNOWN;
		}

		public override void reset() {
			Singleton<SDK>.Instance.ClearPersistentData();	
		}

		public override void update_user_id(string user_id) {
			Singleton<SDK>.Instance.UserID = user_id;	
		}

		/// <summary>
		/// Attaches SDK failure details under the "DeltaDNA" key only when at least one event
		/// failed; the count and data are read into the hashtable first and the SDK debug info is
		/// cleared afterwards.
		/// </summary>
		public override void add_debug_info(Hashtable data) {
			if (Singleton<SDK>.Instance.FailedEventsNumber > 0) {
				data["DeltaDNA"] = new Hashtable {
					{"Failed events number", Singleton<SDK>.Instance.FailedEventsNumber},
					{"Failed events data", Singleton<SDK>.Instance.FailedEventsData}
				};
				Singleton<SDK>.Instance.ClearDebugInfo();
			}	
		}

		/// <summary>
		/// Upper-cased "platform" entry of the settings hashtable, or an empty string when the key
		/// is absent; a present key whose value is not a string makes the as cast yield null and
		/// ToUpper throw.
		/// </summary>
		public static string platform {
			get { return !HardConfig.statistic_delta_dna.ContainsKey(PARAM_PLATFORM) ? 
				string.Empty : (HardConfig.statistic_delta_dna[PARAM_PLATFORM] as string).ToUpper();}
		}

		/// <summary>
		/// Funnel used by nearly every tracking method; the platform parameter is added only when
		/// the configured platform is non-empty, then the event goes to the SDK.
		/// </summary>
		private void trigger_event(string event_name, EventBuilder event_params) {
			if (!string.IsNullOrEmpty(platform)) {
				event_params.AddParam(PARAM_PLATFORM, platform);	
			}
			Singleton<SDK>.Instance.TriggerEvent(event_name, event_params);	
		}

		public override void track_payment(string key, string item_id, float real, int virt) {
		}

		/// <summary>
		/// Nothing is sent while the app user has no ID. On launch it may emit newPlayer, then a
		/// tutorial step, then inviteReceived, and always ends with onLaunch, in that order.
		/// </summary>
		public override void on_launch() {
			if (string.IsNullOrEmpty(Config.app_user.user_id)) {
				return;
			}

			// newPlayer is sent when the stored SDK user differs from the network user ID or the
			// SDK still reports a first run. UserID is set before the event is triggered and
			// IsFirstRun is cleared only after it, so the next launch with the same user sends
			// nothing here.
			if (Singleton<SDK>.Instance.UserID != socialapi.DORDAVIOSocApi.network_user_id || Singleton<SDK>.Instance.IsFirstRun) {
				Singleton<SDK>.Instance.UserID = socialapi.DORDAVIOSocApi.network_user_id;
				var event_params = new EventBuilder()
					.AddParam(PARAM_USER_LEVEL, (int)Config.app_user.level)
						.AddParam(PARAM_AB_GROUP, Config.app_user.ab_group);
				add_user_soc_info(event_params);
				trigger_event("newPlayer", event_params);
				Singleton<SDK>.Instance.IsFirstRun = false;
			}

			// A non-empty ad value from the social API is recorded as a fixed tutorial step name.
			if (!string.IsNullOrEmpty(DORDAVIOSocApi.api.ad)) {
				track_tutorial_step("00 Banner Clicked");
			}

			// Sent only on the game's first run and only when the launch carried an invite tag;
			// the referrer from the social API is reported as the sender.
			if (Config.first_run && !string.IsNullOrEmpty(DORDAVIOSocApi.api.unique_invite_tag)) {
				var event_params_invite_received = new EventBuilder()
					.AddParam(PARAM_IS_INVITE_ACCEPTED, true)
					.AddParam(PARAM_SENDER_ID, DORDAVIOSocApi.api.referrer)
						.AddParam(PARAM_INVITE_TYPE, INVITE_TYPE_SOCIAL);
				trigger_event("inviteReceived", event_params_invite_received);
			}

			// onLaunch is passed to the SDK directly instead of through trigger_event, so this
			// event never carries the platform parameter.
			var event_params_launch = new EventBuilder().AddParam(PARAM_AB_GROUP, Config.app_user.ab_group);
			Singleton<SDK>.Instance.TriggerEvent("onLaunch", event_params_launch);
		}

		/// <summary>
		/// Builds one {"recipientID": id} dictionary per user ID; an empty array still sends
		/// inviteSent, with an empty recipients list.
		/// </summary>
		public void invite_event(string[] user_ids) {
			// The platform comes from Application.platform through the platforms map, not from the
			// configured platform that trigger_event also appends.
			var current_platform = !platforms.ContainsKey(Application.platform) ? 
				PLATFORM_UNKNOWN : platforms[Application.platform];
			var recipients = new List<Dictionary<string, object>>();
			for (int i = 0; i < user_ids.Length; i++) {
				recipients.Add(new Dictionary<string, object> { {"recipientID", user_ids[i]} });
			}
			var event_params = new EventBuilder()
				.AddParam(PARAM_RECIPIENTS, recipients)
					.AddParam(PARAM_UNIQUE_TRACKING, UNIQUE_TRACKING_TAG_NONE)
						.AddParam(PARAM_PLATFORM, current_platform)
							.AddParam(PARAM_INVITE_TYPE, INVITE_TYPE_SOCIAL);
			trigger_event("inviteSent", event_params);
		}

		/// <summary>
		/// The unit name is the runtime type name of a fresh class instance made from the unit, not
		/// its item_name.
		/// </summary>
		public override void track_user_selected_skill(Baseclass unit, int skill_index, int skills_available) {
			var event_params = new EventBuilder()
				.AddParam(PARAM_NUMBER_OF_AVAILABLE_SKILLS, skills_available)
					.AddParam(PARAM_UNIT_NAME, unit.get_new_class_instance().GetType().Name)
						.AddParam(PARAM_SELECTED_SKILL_INDEX, skill_index);
			trigger_event("unitSkillSelected", event_params);
		}

		/// <summary>
		/// Always reported as premium currency named SPICE; the float amount is truncated by the
		/// int cast, so 12.7 is sent as 12.
		/// </summary>
		public override void track_spice_income(string source_name, string source_type, float value) {
			var event_params = new EventBuilder()
				.AddParam(PARAM_SPICE_INCOME_SOURCE_TYPE, source_type)
					.AddParam(PARAM_SPICE_INCOME_SOURCE_NAME, source_name)
						.AddParam(PARAM_HQ_LEVEL, (int)Config.app_user.hq_level)
							.AddParam(PARAM_USER_LEVEL, (int)Config.app_user.level)
								.AddParam(PARAM_VIRTUAL_CURRENCY_AMOUNT, (int)value)
									.AddParam(PARAM_VIRTUAL_CURRENCY_TYPE, VIRTUAL_CURRENCY_TYPE_PREMIUM)
										.AddParam(PARAM_VIRTUAL_CURRENCY_NAME, VIRTUAL_CURRENCY_NAME_SPICE);
			trigger_event("spiceIncome", event_params);
		}

		/// <summary>
		/// Since &amp;&amp; binds tighter than ||, the method returns early when the current user
		/// is fake, or when the app user has a clan whose name is exactly "TOTENKOPF".
		/// </summary>
		public override void track_user_pvp_battle() {
			if (Config.current_user.is_fake_user || Config.app_user.has_clan && Config.app_user.ClanUser.ClanName == "TOTENKOPF") {
                return;
            }
			// The attack number counts this battle: with 4 earlier battles recorded in
			// pvp_battles_number, 5 is sent. Destruction percent, stars and stolen loot are read
			// from the managers at call time, so this must run while they still hold this battle's
			// results.
			var event_params = new EventBuilder()
				.AddParam(PARAM_HQ_LEVEL, (int)Config.app_user.hq_level)
					.AddParam(PARAM_USER_LEVEL, (int)Config.app_user.level)
						.AddParam(PARAM_PVP_ATTACK_NUMBER, Config.app_user.pvp_battles_number + 1)
							.AddParam(PARAM_IS_BOT_ATTACK, Config.current_user.is_fake_user)
								.AddParam(PARAM_ATTACK_DESCTRUCTION_PERCENTS, DestructionManager.percents)
									.AddParam(PARAM_ESSENCE_STOLEN, MonoSingleton<AttackManager>.Instance.stolen_loot)
										.AddParam(PARAM_ESSENCE_SPENT, 0)
											.AddParam(PARAM_DEFENDER_HQ_LEVEL, (int)Config.current_user.hq_level)
												.AddParam(PARAM_BATTLE_STARS, DestructionManager.stars)
													.AddParam(PARAM_USER_RATING_COHORT, user_rating_chohort);
			trigger_event("pvpAttack", event_params);

			// heroUsage events follow pvpAttack, one per hero the player used, flagged as not PvE.
			track_hero_usage(false);
		}

		/// <summary>
		/// Sends questCompleted, then a timeAction event when the game is in its after-tutorial
		/// period and the quest is a regular quest, then spiceIncome when the quest's completion
		/// reward includes gold.
		/// </summary>
		public override void track_quest_completed(global::QuestBase quest) {
			var event_params = new EventBuilder().AddParam(PARAM_IS_ACHIEVEMENT, quest.IsAchievement)
				.AddParam(PARAM_QUEST_NAME, quest.base_class.get_param<string>("_item_name"))
					.AddParam(PARAM_IS_DAILY_QUEST, quest.IsDailyQuest);
			// Daily quests also report difficulty, read through a cast to DailyQuestBase.
			if (quest.IsDailyQuest) {
				event_params.AddParam(PARAM_DIFFICULTY, (quest as DailyQuestBase).difficulty);
			}
			trigger_event("questCompleted", event_params);	

			if (TutorialManager.is_after_tutorial_time && quest.IsQuest) {
				track_time_event("Completed " + quest.base_class.get_param<string>("_item_name"), TutorialManager.after_tutorial_minute, 1);
			}

			var rewards_data = quest.base_class.rewards;
			if (rewards_data != null) {
				// The reward is resolved with the "complete" drop type; the gold value is
				// converted through ToString and float.Parse, so it must print as a number, and
				// track_spice_income later truncates it to an int.
				var rewards = Config.reward_manager.get_drop("complete", rewards_data);
				if (rewards.ContainsKey("gold")) {
					var gold_amount = float.Parse(rewards["gold"].ToString());
					// The source type is "Quests" for non-achievements and "Achievements"
					// otherwise, with the quest's item name as the source name.
					track_spice_income(quest.base_class.get_param<string>("_item_name"),
					                   !quest.IsAchievement ? "Quests" : "Achievements", gold_amount);	
				}					
			}
		}

		/// <summary>
		/// Carries the same fields as questCompleted, including difficulty for daily quests, but
		/// adds no time or income events.
		/// </summary>
		public override void track_quest_started(global::QuestBase quest) {
			var event_params = new EventBuilder().AddParam(PARAM_IS_ACHIEVEMENT, quest.IsAchievement)
				.AddParam(PARAM_QUEST_NAME, quest.base_class.get_param<string>("_item_name"))
					.AddParam(PARAM_IS_DAILY_QUEST, quest.IsDailyQuest);
			if (quest.IsDailyQuest) {
				event_params.AddParam(PARAM_DIFFICULTY, (quest as DailyQuestBase).difficulty);
			}
			trigger_event("questStarted", event_params);
		}

		/// <summary>
		/// value defaults to 1; event_name becomes the after-tutorial action and minute the minutes
		/// since the tutorial.
		/// </summary>
		public override void track_time_event(string event_name, int minute, int value = 1) {
			var event_params = new EventBuilder().AddParam(PARAM_MINUTES_SINCE_TUTORIAL, minute)
				.AddParam(PARAM_AFTER_TUTORIAL_ACTION, event_name)
					.AddParam(PARAM_AFTER_TUTORIAL_ACTION_VALUE, value);
			trigger_event("timeAction", event_params);
		}

		/// <summary>
		/// A per-minute presence marker sent as a timeAction event under a fixed action name with
		/// value 1.
		/// </summary>
		public override void track_in_game_at_minute(int minute) {
			track_time_event("In Game At Minute", minute);
		}

		/// <summary>
		/// The rating argument is sent under the userRating key.
		/// </summary>
		public override void track_finish_building(string building_name, int rating) {
			var event_params = new EventBuilder()
				.AddParam(PARAM_FINISHED_BUILDING_NAME, building_name)
					.AddParam(PARAM_USER_RATING, rating);
			trigger_event("finishedBuilding", event_params);
		}

		public override void track_gift_send(string gift_name) {
			var event_params = new EventBuilder().AddParam(PARAM_GIFT_NAME, gift_name);
			trigger_event("friendGift", event_params);
		}

		/// <summary>
		/// Also called from on_launch with a fixed step name.
		/// </summary>
		public override void track_tutorial_step(string step_name) {
			var event_params = new EventBuilder().AddParam(PARAM_TUTORIAL_STEP_NAME, step_name);
			trigger_event("tutorialStep", event_params);
		}

		/// <summary>
		/// time is sent as given; no unit conversion happens here.
		/// </summary>
		public override void track_tutorial_finished(int time) {
			var event_params = new EventBuilder().AddParam(PARAM_TUTORIAL_FINISH_TIME, time);
			trigger_event("tutorialFinished", event_params);
		}

		/// <summary>
		/// Spending is always reported as premium SPICE; actionTarget is added only when a
		/// non-empty target is given.
		/// </summary>
		public override void track_use_gold(string event_name, string action_target, int gold_cost) {
			var event_params = new EventBuilder().AddParam(PARAM_USER_LEVEL, (int)Config.app_user.level)
				.AddParam(PARAM_ACTION, event_name)
					.AddParam(PARAM_VIRTUAL_CURRENCY_TYPE, VIRTUAL_CURRENCY_TYPE_PREMIUM)
						.AddParam(PARAM_VIRTUAL_CURRENCY_NAME, VIRTUAL_CURRENCY_NAME_SPICE )
							.AddParam(PARAM_VIRTUAL_CURRENCY_AMOUNT, gold_cost)
								.AddParam(PARAM_AB_GROUP, Config.app_user.ab_group);
			if (!string.IsNullOrEmpty(action_target)) {
				event_params.AddParam(PARAM_ACTION_TARGET, action_target);
			}
			trigger_event("useGold", event_params);
		}

		/// <summary>
		/// Currency fields are added only when gold_spent is above zero, so a free training attack
		/// sends just the user level.
		/// </summary>
		public override void track_training_attack(int gold_spent) {
			var event_params = new EventBuilder().AddParam(PARAM_USER_LEVEL, (int)Config.app_user.level);
			if (gold_spent > 0) {
				event_params.AddParam(PARAM_VIRTUAL_CURRENCY_TYPE, VIRTUAL_CURRENCY_TYPE_PREMIUM)
					.AddParam(PARAM_VIRTUAL_CURRENCY_NAME, VIRTUAL_CURRENCY_NAME_SPICE)
						.AddParam(PARAM_VIRTUAL_CURRENCY_AMOUNT, gold_spent);
			}
			trigger_event("trainingAttack", event_params);
		}

		/// <summary>
		/// The unit level comes from UpgradesManager, not from the unit object itself.
		/// </summary>
		public override void track_produced_unit(global::Baseclass unit) {
			var event_params = new EventBuilder().AddParam(PARAM_UNIT_LEVEL, UpgradesManager.get_unit_level(unit))
				.AddParam(PARAM_UNIT_NAME, unit.item_name)
					.AddParam(PARAM_HQ_LEVEL, (int)Config.app_user.hq_level)
						.AddParam(PARAM_USER_LEVEL, (int)Config.app_user.level);
			trigger_event("unitProduced", event_params);	
		}

		/// <summary>
		/// The mission is looked up by level ID, and its ID is sent as a string.
		/// </summary>
		public override void track_start_pve(int level_id) {
			var pve = PveManager.pve_by_id(level_id);
			var event_params = new EventBuilder().AddParam(PARAM_HQ_LEVEL, (int)Config.app_user.hq_level)
				.AddParam(PARAM_USER_LEVEL, (int)Config.app_user.level)
					.AddParam(PARAM_MISSION_NAME, pve.key)
						.AddParam(PARAM_MISSION_ID, pve.level_id.ToString())
							.AddParam(PARAM_IS_TUTORIAL, TutorialManager.tutorial_active);
			trigger_event("missionStarted", event_params);
		}

		/// <summary>
		/// Picks one outcome event: completed when destruction reaches 50 percent or the HQ is
		/// destroyed, abandoned when the attack was ended by hand, otherwise failed. For example 49
		/// percent with the HQ standing and a manual end gives missionAbandoned. heroUsage events
		/// for PvE follow in every case.
		/// </summary>
		public override void track_pve_end(int level_id) {
			if (DestructionManager.percents >= 50 || DestructionManager.hq_destoyed) {
				track_mission_completed(level_id);
			} else if (MonoSingleton<AttackManager>.Instance.manual_end) {
				track_mission_abandoned(level_id);
			} else {
				track_mission_failed(level_id);
			}
			track_hero_usage(true);
		}

		/// <summary>
		/// Sends one heroUsage event per hero the attack manager reports; nothing is sent when the
		/// list is empty.
		/// </summary>
		private void track_hero_usage(bool is_pve) {
			foreach (var hero in MonoSingleton<AttackManager>.Instance.get_heroes_used_by_player()) {
				var event_params = new EventBuilder().AddParam(PARAM_UNIT_NAME, hero.BaseClass.item_name)
					.AddParam(PARAM_IS_PVE, is_pve).AddParam(PARAM_HQ_LEVEL, (int)Config.app_user.hq_level);
				trigger_event("heroUsage", event_params);
			}
		}

		/// <summary>
		/// Besides the battle stats, attaches a reward object whose products hold the stolen
		/// essence and every dropped item.
		/// </summary>
		private void track_mission_completed(int level_id) {
			var pve = PveManager.pve_by_id(level_id);
			var event_params = new EventBuilder()
				.AddParam(PARAM_HQ_LEVEL, (int)Config.app_user.hq_level)
					.AddParam(PARAM_USER_LEVEL, (int)Config.app_user.level)
						.AddParam(PARAM_BATTLE_STARS, DestructionManager.stars)
							.AddParam(PARAM_ATTACK_DESCTRUCTION_PERCENTS, DestructionManager.percents)
								.AddParam(PARAM_MISSION_NAME, pve.key)
									.AddParam(PARAM_MISSION_ID, pve.level_id.ToString())
										.AddParam(PARAM_IS_TUTORIAL, TutorialManager.tutorial_active);
			// Stolen loot goes through Mathf.RoundToInt, which sends halfway values to the even
			// integer: 12.5 becomes 12 and 13.5 becomes 14.
			var product_builder = new ProductBuilder()
				.AddVirtualCurrency(VIRTUAL_CURRENCY_NAME_ESSENCE, VIRTUAL_CURRENCY_TYPE_RESOURCE, Mathf.RoundToInt(MonoSingleton<AttackManager>.Instance.stolen_loot));
			var rewards_list = MonoSingleton<AttackManager>.Instance.GetDrops();
			if (rewards_list != null && rewards_list.Count > 0) {
				foreach (var drop in rewards_list) {
					// Each drop key is an item name; its class is looked up to supply the tag, and
					// the drop value is the item count.
					var baseclass = ObjectBase.class_baseclass_from_name(drop.Key);
					product_builder.AddItem(drop.Key, baseclass.tag, drop.Value);
				}	
			}
			event_params.AddParam(PARAM_REWARD, new Dictionary<string, object>{
				{PARAM_REWARD_PRODUCTS, product_builder.ToDictionary()},
				{PARAM_REWARD_NAME, REWARD_NAME_PVE}});
			trigger_event("missionCompleted", event_params);
		}

		/// <summary>
		/// Same fields as missionFailed; only the event name differs, and neither includes stars or
		/// rewards.
		/// </summary>
		private void track_mission_abandoned(int level_id) {
			var pve = PveManager.pve_by_id(level_id);
			var event_params = new EventBuilder()
				.AddParam(PARAM_HQ_LEVEL, (int)Config.app_user.hq_level)
					.AddParam(PARAM_USER_LEVEL, (int)Config.app_user.level)
						.AddParam(PARAM_ATTACK_DESCTRUCTION_PERCENTS, DestructionManager.percents)
							.AddParam(PARAM_MISSION_NAME, pve.key)
								.AddParam(PARAM_MISSION_ID, pve.level_id.ToString())
									.AddParam(PARAM_IS_TUTORIAL, TutorialManager.tutorial_active);
			trigger_event("missionAbandoned", event_params);
		}

		private void track_mission_failed(int level_id) {
			var pve = PveManager.pve_by_id(level_id);
			var event_params = new EventBuilder()
				.AddParam(PARAM_HQ_LEVEL, (int)Config.app_user.hq_level)
					.AddParam(PARAM_USER_LEVEL, (int)Config.app_user.level)
						.AddParam(PARAM_ATTACK_DESCTRUCTION_PERCENTS, DestructionManager.percents)
							.AddParam(PARAM_MISSION_NAME, pve.key)
								.AddParam(PARAM_MISSION_ID, pve.level_id.ToString())
									.AddParam(PARAM_IS_TUTORIAL, TutorialManager.tutorial_active);
			trigger_event("missionFailed", event_params);
		}

		public override void track_create_hero(Baseclass hero) {
			var event_params = new EventBuilder().AddParam(PARAM_UNIT_NAME, hero.item_name)
				.AddParam(PARAM_USER_LEVEL, (int)Config.app_user.level);
			trigger_event("heroCreated", event_params);
		}

		public override void track_inventory_action(string action) {
			var event_params = new EventBuilder().AddParam(PARAM_ACTION, action);
			trigger_event("inventoryAction", event_params);
		}

		/// <summary>
		/// unitID is a hash from HashManager of the hero ID concatenated with the app user ID, so
		/// the same hero owned by different users gets different IDs.
		/// </summary>
		public override void track_hero_level_up(HeroItem hero) {
			var event_params = new EventBuilder()
				.AddParam(PARAM_UNIT_NAME, hero.BaseClass.item_name)
					.AddParam(PARAM_UNIT_LEVEL, hero.Level)
						.AddParam(PARAM_HQ_LEVEL, (int)Config.app_user.hq_level)
							.AddParam(PARAM_UNIT_ID, global::Singleton<HashManager>.Instance
								.CalculateStringMD5Hash(hero.HeroId + Config.app_user.user_id));
			trigger_event("heroLevelUp", event_params);
		}

		/// <summary>
		/// The power-up level and unit level are read from the hero when this is called, so the
		/// call's position relative to the actual power-up decides which values are sent.
		/// </summary>
		public override void track_hero_power_up(HeroItem hero, bool is_forced, bool is_successful) {
			var event_params = new EventBuilder()
				.AddParam(PARAM_UNIT_NAME, hero.BaseClass.item_name)
					.AddParam(PARAM_HERO_POWER_UP_LEVEL, hero.PowerUp)
						.AddParam(PARAM_IS_FORCED, is_forced)
							.AddParam(PARAM_HQ_LEVEL, (int)Config.app_user.hq_level)
								.AddParam(PARAM_UNIT_LEVEL, hero.Level)
									.AddParam(PARAM_IS_SUCCESSFUL, is_successful);
			trigger_event("heroPowerUp", event_params);
		}

		/// <summary>
		/// Uses the finishedBuildingName key for the building name, so started and finished
		/// building events carry the name under the same key.
		/// </summary>
		public override void track_start_building(string building_name) {
			var event_params = new EventBuilder().AddParam(PARAM_FINISHED_BUILDING_NAME, building_name);
			trigger_event("startedBuilding", event_params);
		}

		/// <summary>
		/// The item type comes from the "_editor_category" parameter and the item ID is the class
		/// ID as a string; the action is always ACTION_USE.
		/// </summary>
		public override void track_use_item(Baseclass item, int count) {
			var event_params = new EventBuilder().AddParam(PARAM_ITEM_TYPE, item.get_param<string>("_editor_category"))
				.AddParam(PARAM_ITEM_NAME, item.item_name)
					.AddParam(PARAM_ITEM_ID, item.class_id.ToString())
						.AddParam(PARAM_ACTION, ACTION_USE)
							.AddParam(PARAM_ITEM_AMOUNT, count)
								.AddParam(PARAM_IS_COUNTLESS, item.get_param<bool>("_countless"));
			trigger_event("itemActioned", event_params);
		}

		/// <summary>
		/// Rarity is read with a default of 0. The reward object holds a single product, the item
		/// with the given count, and the source string becomes the reward name.
		/// </summary>
		public override void track_item_collected(Baseclass item, int count, string source) {
			var event_params = new EventBuilder().AddParam(PARAM_IS_COUNTLESS, item.get_param<bool>("_countless"))
				.AddParam(PARAM_RARITY_LEVEL, item.get_param<int>("_rarity_level", 0))
					.AddParam(PARAM_USER_RATING_COHORT, user_rating_chohort)
						.AddParam(PARAM_HQ_LEVEL, (int)Config.app_user.hq_level)
							.AddParam(PARAM_USER_LEVEL, (int)Config.app_user.level)
								.AddParam(PARAM_REWARD, new Dictionary<string, object>{
									{ PARAM_REWARD_PRODUCTS, new ProductBuilder().AddItem(item.item_name, item.tag, count)
										.ToDictionary() }, {PARAM_REWARD_NAME, source}});
			trigger_event("itemCollected", event_params);
		}

		/// <summary>
		/// Carries only what add_user_soc_info adds, besides the platform tag, so with no known
		/// social data the event has no fields of its own.
		/// </summary>
		public override void track_soc_user_info() {
			var event_params = new EventBuilder();
			add_user_soc_info(event_params);
			trigger_event("userSocInfo", event_params);
		}

		/// <summary>
		/// Reports an action offer. When a product key is present, its goods reward is looked up in
		/// SharedConfig and resolved with the "create" drop type, and the gold in that drop is sent
		/// as the spice amount.
		/// </summary>
		public override void track_action_showed(Hashtable data) {
			var event_params = new EventBuilder().AddParam(PARAM_ACTION, data["action_name"]);
			RewardData action_reward = null;
			// The action stage is added only when the key exists and its value is not null.
			if (data.ContainsKey("action_stage") && data["action_stage"] != null) {
				event_params.AddParam(PARAM_ACTION_STAGE, data["action_stage"]);
			}
			if (data.ContainsKey("product_key")) {
				var product_key = data["product_key"].ToString();
				event_params.AddParam(PARAM_PRODUCT_KEY, product_key);
				var goodsData = SharedConfig.goods[product_key] as Hashtable;
				action_reward = goodsData[PARAM_REWARD] as RewardData;
				var drop = Config.reward_manager.get_drop("create", action_reward);
				if (drop.ContainsKey("gold")) {
					event_params.AddParam(PARAM_SPICE_AMOUNT,  drop["gold"]);
				}
			}
			// The bonus key doubles as the drop type passed to get_drop. action_reward stays null
			// unless a product_key was present earlier in this method, and the bonus drop is
			// computed from whatever it holds.
			if (data.ContainsKey("product_bonus_key")) {
				var product_bonus_key = data["product_bonus_key"].ToString();
				event_params.AddParam(PARAM_PRODUCT_BONUS_KEY, product_bonus_key);
				var drop = Config.reward_manager.get_drop(product_bonus_key, action_reward);
				if (drop.ContainsKey("gold")) {
					event_params.AddParam(PARAM_SPICE_BONUS_AMOUNT, drop["gold"]);
				}
			}
			trigger_event("actionShowed", event_params);
		}

		/// <summary>
		/// Copies the optional purchase details from data into actionUsed and always appends
		/// whether the user is a payer.
		/// </summary>
		public override void track_action_used(Hashtable data) {
			var event_params = new EventBuilder().AddParam(PARAM_ACTION, data["action_name"]);
			if (data.ContainsKey("action_stage") && data["action_stage"] != null) {
				event_params.AddParam(PARAM_ACTION_STAGE, data["action_stage"]);
			}
			if (data.ContainsKey("real_spent")) {
				// Unboxing with (float) needs a boxed float; a boxed double or int throws
				// InvalidCastException. The converted amount is floored: with a conversion_rate of
				// 30 and 1.5 spent, 45 is sent.
				var real_spent = Mathf.FloorToInt(conversion_rate * (float)data["real_spent"]);
				event_params.AddParam(PARAM_REAL_CURRENCY2, real_spent);
			}
			if (data.ContainsKey("spice_amount")) {
				// These values must be boxed ints for the (int) unboxing casts to succeed.
				event_params.AddParam(PARAM_SPICE_AMOUNT, (int)data["spice_amount"]);
			}
			if (data.ContainsKey("spice_bonus_amount")) {
				event_params.AddParam(PARAM_SPICE_BONUS_AMOUNT, (int)data["spice_bonus_amount"]);
			}
			if (data.ContainsKey("product_key")) {
				event_params.AddParam(PARAM_PRODUCT_KEY, data["product_key"]);
			}
			if (data.ContainsKey("product_bonus_key")) {
				event_params.AddParam(PARAM_PRODUCT_BONUS_KEY, data["product_bonus_key"]);
			}
			// gold_spent is sent under the same spiceAmount key as spice_amount.
			if (data.ContainsKey("gold_spent")) {
				event_params.AddParam(PARAM_SPICE_AMOUNT, (int)data["gold_spent"]);
			}
			event_params.AddParam(PARAM_IS_PAYER, Config.app_user.is_payer);
			trigger_event("actionUsed", event_params);
		}

		/// <summary>
		/// Every attribution field is added only when its key is present with a non-null value,
		/// apart from two defaults: status becomes "ORGANIC" and acquisition channel becomes
		/// PLATFORM_UNKNOWN when their sources are missing.
		/// </summary>
		public override void track_apps_flyer_attribution(Hashtable data) {
			var event_params = new EventBuilder();
			if (data.ContainsKey("af_status") && data["af_status"] != null) {
				// A status is upper-cased, so "Non-organic" is sent as "NON-ORGANIC".
				event_params.AddParam(PARAM_AF_ATTR_STATUS, data["af_status"].ToString().ToUpper());
			} else {
				event_params.AddParam(PARAM_AF_ATTR_STATUS, "ORGANIC");		
			}
			if (data.ContainsKey("af_message") && data["af_message"] != null) {
				event_params.AddParam(PARAM_AF_ATTR_MESSAGE, data["af_message"].ToString());
			}
			// The media source fills both the media source and the acquisition channel fields.
			if (data.ContainsKey("media_source") && data["media_source"] != null) {
				event_params.AddParam(PARAM_AF_ATTR_MEDIA_SOURCE, data["media_source"].ToString());
				event_params.AddParam(PARAM_ACQUISITION_CHANNEL, data["media_source"].ToString());
			} else {
				event_params.AddParam(PARAM_ACQUISITION_CHANNEL, PLATFORM_UNKNOWN);		
			}
			if (data.ContainsKey("campaign") && data["campaign"] != null) {
				event_params.AddParam(PARAM_AF_ATTR_CAMPAIGN, data["campaign"].ToString());
			}
			if (data.ContainsKey("clickid") && data["clickid"] != null) {
				event_params.AddParam(PARAM_AF_ATTR_CLICK_ID, data["clickid"].ToString());
			}
			if (data.ContainsKey("af_siteid") && data["af_siteid"] != null) {
				event_params.AddParam(PARAM_AF_ATTR_SITE_ID, data["af_siteid"].ToString());
			}
			if (data.ContainsKey("af_sub1") && data["af_sub1"] != null) {
				event_params.AddParam(PARAM_AF_ATTR_SUB_1, data["af_sub1"].ToString());
			}
			if (data.ContainsKey("af_sub2") && data["af_sub2"] != null) {
				event_params.AddParam(PARAM_AF_ATTR_SUB_2, data["af_sub2"].ToString());
			}
			if (data.ContainsKey("af_sub3") && data["af_sub3"] != null) {
				event_params.AddParam(PARAM_AF_ATTR_SUB_3, data["af_sub3"].ToString());
			}
			if (data.ContainsKey("af_sub4") && data["af_sub4"] != null) {
				event_params.AddParam(PARAM_AF_ATTR_SUB_4, data["af_sub4"].ToString());
			}
			if (data.ContainsKey("af_sub5") && data["af_sub5"] != null) {
				event_params.AddParam(PARAM_AF_ATTR_SUB_5, data["af_sub5"].ToString());
			}
			if (data.ContainsKey("click_time") && data["click_time"] != null) {
				event_params.AddParam(PARAM_AF_ATTR_CLICK_TIME, data["click_time"].ToString());
			}
			if (data.ContainsKey("install_time") && data["install_time"] != null) {
				event_params.AddParam(PARAM_AF_ATTR_INSTALL_TIME, data["install_time"].ToString());
			}
			if (data.ContainsKey("agency") && data["agency"] != null) {
				event_params.AddParam(PARAM_AF_ATTR_AGENCY, data["agency"].ToString());
			}
			if (data.ContainsKey("is_fb") && data["is_fb"] != null) {
				// bool.Parse accepts only "true" or "false", ignoring case and surrounding spaces;
				// any other text throws FormatException.
				event_params.AddParam(PARAM_AF_ATTR_IS_FACEBOOK, bool.Parse(data["is_fb"].ToString()));
			}
			if (data.ContainsKey("adgroup") && data["adgroup"] != null) {
				event_params.AddParam(PARAM_AF_ATTR_ADGROUP_NAME, data["adgroup"].ToString());
			}
			if (data.ContainsKey("adgroup_id") && data["adgroup_id"] != null) {
				event_params.AddParam(PARAM_AF_ATTR_ADGROUP_ID, data["adgroup_id"].ToString());
			}
			if (data.ContainsKey("campaign_id") && data["campaign_id"] != null) {
				event_params.AddParam(PARAM_AF_ATTR_CAMPAIGN_ID, data["campaign_id"].ToString());
			}
			if (data.ContainsKey("adset") && data["adset"] != null) {
				event_params.AddParam(PARAM_AF_ATTR_ADSET_NAME, data["adset"].ToString());
			}
			if (data.ContainsKey("adset_id") && data["adset_id"] != null) {
				event_params.AddParam(PARAM_AF_ATTR_ADSET_ID, data["adset_id"].ToString());
			}
			if (data.ContainsKey("ad_id") && data["ad_id"] != null) {
				event_params.AddParam(PARAM_AF_ATTR_AD_ID, data["ad_id"].ToString());
			}
			trigger_event("appsFlyerAttribution", event_params);
		}

		/// <summary>
		/// The switch state is sent as isAccepted under the notificationsDialogShown event.
		/// </summary>
		public override void track_notification_switched(bool is_switched_on) {
			var event_params = new EventBuilder().AddParam(PARAM_IS_ACCEPTED, is_switched_on);
			trigger_event("notificationsDialogShown", event_params);
		}

		/// <summary>
		/// Snapshots the user's level, essence (money), spice (gold), HQ level and rating cohort at
		/// connect time, then adds whatever social profile fields are known.
		/// </summary>
		public override void track_social_connect(string social_network) {
			var event_params = new EventBuilder()
				.AddParam(PARAM_USER_LEVEL, (int)Config.app_user.level)
					.AddParam(PARAM_ESSENCE_AMOUNT, (int)(long)Config.app_user.money)
						.AddParam(PARAM_SPICE_AMOUNT, (int)Config.app_user.gold)
							.AddParam(PARAM_HQ_LEVEL, (int)Config.app_user.hq_level)
								.AddParam(PARAM_USER_RATING_COHORT, user_rating_chohort)
									.AddParam(PARAM_SOCIAL_NETWORK, social_network);
			add_user_soc_info(event_params);
			trigger_event("socialConnect", event_params);
		}
	}
}
