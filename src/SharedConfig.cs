/*
 * Exposes entries of a settings Hashtable as typed static properties. init wraps the table in a
 * Baseclass kept in _bc, and every property except the four server selectors near the end asks _bc
 * for its entry on each access, so nothing is cached in this class. The selectors choose between a
 * normal and an approve variant by reading Config.useApproveServer at call time. init has to run
 * before any property is read, and calling it again changes what all later reads return.
 */
using System.Collections;

public class SharedConfig
{
    /// <summary>
    /// Null until init assigns it; every getter goes through it, so init must come first.
    /// </summary>
    static Baseclass _bc;

    /// <summary>
    /// All members are static, so an instance carries no state and this constructor has nothing to
    /// set up.
    /// </summary>
    public SharedConfig() { }

    /// <summary>
    /// These three are plain static fields written in code, so init and the data table never change
    /// them, though any code may assign them since they are not readonly.
    /// </summary>
    public static int golds_action_start_time = 1389308400;
    public static int golds_action_end_time = 1396213200;
    public static int workers_actions_end_time = 1389128400;
    /// <summary>
    /// Being const, these values are copied into calling code at compile time, so changing one
    /// needs the callers rebuilt too.
    /// </summary>
    public const int SECONDS_IN_MINUTE = 60;
    /// <summary>
    /// 86400 is 24 hours of 60 minutes of 60 seconds each, 24 times 3600.
    /// </summary>
    public const int SECONDS_IN_DAY = 86400;

    /// <summary>
    /// Builds a new Baseclass over data with null as its first constructor argument and swaps it
    /// into _bc, so every read after this call sees the new table.
    /// </summary>
    public static void init(Hashtable data)
    {
        _bc = new Baseclass(null, data);
    }

    /// <summary>
    /// Each typed getter passes its own property name as the key, so renaming a property means
    /// keeping the key string equal to the entry name in data; the type argument, here string,
    /// picks what get_param returns.
    /// </summary>
    public static string app_public_key { get { return _bc.get_param<string>("app_public_key");} }
    public static string[] avaliable_language { get { return _bc.get_param<string[]>("avaliable_language");} }
    public static string default_language { get { return _bc.get_param<string>("default_language");} }
    /// <summary>
    /// bool, int and float getters return value types, so these properties can never return null.
    /// </summary>
    public static bool development { get { return _bc.get_param<bool>("development");} }
    public static int[] developers { get { return _bc.get_param<int[]>("developers");} }
    public static bool replays { get { return _bc.get_param<bool>("replays");} }
    public static float TimeScale { get { return _bc.get_param<float>("TimeScale");} }

    /// <summary>
    /// Public unlike the other base and approve pairs, so callers can read the normal chat list
    /// directly and skip the switch done in chat_servers.
    /// </summary>
    public static string[] _chat_servers { get { return _bc.get_param<string[]>("_chat_servers");} }
    /// <summary>
    /// The private pairs from here down to _static_servers_approve are read only by the selectors
    /// near the end of the class.
    /// </summary>
    static string[] _chat_servers_approve { get { return _bc.get_param<string[]>("_chat_servers_approve");} }
    static string _replay_url { get { return _bc.get_param<string>("_replay_url");} }
    static string _replay_url_approve { get { return _bc.get_param<string>("_replay_url_approve");} }
    static string[] _servers { get { return _bc.get_param<string[]>("_servers");} }
    static string[] _servers_approve { get { return _bc.get_param<string[]>("_servers_approve");} }
    static string[] _static_servers { get { return _bc.get_param<string[]>("_static_servers");} }
    static string[] _static_servers_approve { get { return _bc.get_param<string[]>("_static_servers_approve");} }

    public static string group_url{ get { return _bc.get_param<string>("group_url");} }
    public static int group_id { get { return _bc.get_param<int>("group_id");} }
    public static string app_url { get { return _bc.get_param<string>("app_url");} }
    public static string faq_url { get { return _bc.get_param<string>("faq_url");} }
    public static string support_url { get { return _bc.get_param<string>("support_url");} }
    public static string support_email { get { return _bc.get_param<string>("support_email");} }
    public static int max_donate_cnt { get { return _bc.get_param<int>("max_donate_cnt");} }
    public static int max_donation_sends_stored { get { return _bc.get_param<int>("max_donation_sends_stored");} }

    /// <summary>
    /// Hashtable entries hand back nested tables; their inner keys and value types come from the
    /// data and are not checked here.
    /// </summary>
    public static Hashtable quest_branches { get { return _bc.get_param<Hashtable>("quest_branches");} }

    public static int players_top_size { get { return _bc.get_param<int>("players_top_size");} }
    public static int clans_top_size { get { return _bc.get_param<int>("clans_top_size");} }

    /// <summary>
    /// Array entries such as this one come back as get_param produces them for int[]; any length or
    /// ordering rule belongs to the data, not this class.
    /// </summary>
    public static int[] leagues_ratings { get { return _bc.get_param<int[]>("leagues_ratings");} }

    public static Hashtable clan_rating_formula { get { return _bc.get_param<Hashtable>("clan_rating_formula");} }

    public static Hashtable premium_accounts { get { return _bc.get_param<Hashtable>("premium_accounts");} }

    public static Hashtable extra_train_cost { get { return _bc.get_param<Hashtable>("extra_train_cost");} }

    public static Hashtable friend_pick { get { return _bc.get_param<Hashtable>("friend_pick");} }

    /// <summary>
    /// These flag entries are read as plain ints; what each number selects is decided by the code
    /// that uses it.
    /// </summary>
    public static int tutorial_finish { get { return _bc.get_param<int>("tutorial_finish");} }
    public static int training_attack_tutorial_flag { get { return _bc.get_param<int>("training_attack_tutorial_flag");} }
    public static int change_name_flag { get { return _bc.get_param<int>("change_name_flag");} }
    public static int tutorial_pve3_flag { get { return _bc.get_param<int>("tutorial_pve3_flag");} }
    public static int tutorial_heal_hero_flag { get { return _bc.get_param<int>("tutorial_heal_hero_flag");} }
    public static int tutorial_lvl_up_hero_flag { get { return _bc.get_param<int>("tutorial_lvl_up_hero_flag");} }
    public static int tutorial_building_on_the_edge_flag { get { return _bc.get_param<int>("tutorial_building_on_the_edge_flag");} }
    public static int tutorial_free_spice_pack_flag { get { return _bc.get_param<int>("tutorial_free_spice_pack_flag");} }

    public static int rate_game_flag { get { return _bc.get_param<int>("rate_game_flag");} }
    public static int st_nikolay_flag { get { return _bc.get_param<int>("st_nikolay_flag");} }

    public static int tutorial_hero_control_flag { get { return _bc.get_param<int>("tutorial_hero_control_flag");} }
    public static int tutorial_open_drop_box { get { return _bc.get_param<int>("tutorial_open_drop_box");} }
    public static int premium_account_flag { get { return _bc.get_param<int>("premium_account_flag");} }

    public static string[] priorities { get { return _bc.get_param<string[]>("priorities");} }

    public static int player_view_time { get { return _bc.get_param<int>("player_view_time");} }
    public static int player_attack_time { get { return _bc.get_param<int>("player_attack_time");} }
    public static int player_online_time { get { return _bc.get_param<int>("player_online_time");} }

    public static int elo_newbie_cof { get { return _bc.get_param<int>("elo_newbie_cof");} }
    public static int elo_medium_cof { get { return _bc.get_param<int>("elo_medium_cof");} }
    public static int elo_profi_cof { get { return _bc.get_param<int>("elo_profi_cof");} }
    public static int elo_newbie_rating { get { return _bc.get_param<int>("elo_newbie_rating");} }
    public static int elo_medium_rating { get { return _bc.get_param<int>("elo_medium_rating");} }
    public static int newbie_elo_battles { get { return _bc.get_param<int>("newbie_elo_battles");} }

    public static string name_ex { get { return _bc.get_param<string>("name_ex");} }
    public static string clan_ex { get { return _bc.get_param<string>("clan_ex");} }

    public static int max_buffs { get { return _bc.get_param<int>("max_buffs");} }

    /// <summary>
    /// Scalar and array float entries follow the same pattern, differing only in the type argument,
    /// float versus float[].
    /// </summary>
    public static float steal_extractors_factor { get { return _bc.get_param<float>("steal_extractors_factor");} }
    public static float[] steal_storages_factor { get { return _bc.get_param<float[]>("steal_storages_factor");} }
    public static float[] steal_hq_coef { get { return _bc.get_param<float[]>("steal_hq_coef");} }
    public static float max_deploy_percent { get { return _bc.get_param<float>("max_deploy_percent");} }

    public static int ny_spruce_interval { get { return _bc.get_param<int>("ny_spruce_interval");} }
    public static int ny_spruce_max_count { get { return _bc.get_param<int>("ny_spruce_max_count");} }
    public static string ny_spruce_class { get { return _bc.get_param<string>("ny_spruce_class");} }

    public static int props_interval { get { return _bc.get_param<int>("props_interval");} }
    public static int props_max_count { get { return _bc.get_param<int>("props_max_count");} }
    public static Hashtable props { get { return _bc.get_param<Hashtable>("props");} }

    public static int[] rangs { get { return _bc.get_param<int[]>("rangs");} }

    public static int[] time_gold_ranges { get { return _bc.get_param<int[]>("time_gold_ranges");} }
    public static int[] time_ranges { get { return _bc.get_param<int[]>("time_ranges");} }

    public static int[] gold_to_money { get { return _bc.get_param<int[]>("gold_to_money");} }
    public static int[] search_costs { get { return _bc.get_param<int[]>("search_costs");} }
    public static int[] steal_cap { get { return _bc.get_param<int[]>("steal_cap");} }
    public static int[] shield_time_after_attacked { get { return _bc.get_param<int[]>("shield_time_after_attacked");} }

    public static int[] colors { get { return _bc.get_param<int[]>("colors");} }
    public static Hashtable daily_bonuses { get { return _bc.get_param<Hashtable>("daily_bonuses");} }
    public static Hashtable resource { get { return _bc.get_param<Hashtable>("resource");} }
    public static Hashtable shields { get { return _bc.get_param<Hashtable>("shields");} }
    public static Hashtable workers { get { return _bc.get_param<Hashtable>("workers");} }
    public static Hashtable inventory_slots { get { return _bc.get_param<Hashtable>("inventory_slots");} }
    public static Hashtable friend_gifts { get { return _bc.get_param<Hashtable>("friend_gifts");} }

    public static int worker_id { get { return _bc.get_param<int>("worker_id");} }

    public static int[] tutorial_exludes_unit_ids { get { return _bc.get_param<int[]>("tutorial_exludes_unit_ids");} }

    public static Hashtable create_clan_price { get { return _bc.get_param<Hashtable>("create_clan_price");} }
    public static int max_clans_in_list { get { return _bc.get_param<int>("max_clans_in_list");} }

    public static int[] hero_powerup_chance { get { return _bc.get_param<int[]>("hero_powerup_chance");} }
    public static float[] hero_powerup_attribute_bonus { get { return _bc.get_param<float[]>("hero_powerup_attribute_bonus");} }
    /// <summary>
    /// The only property whose type argument is a game type, RewardData, rather than a primitive,
    /// an array, a Hashtable or object.
    /// </summary>
    public static RewardData hero_powerup_costs { get { return _bc.get_param<RewardData>("hero_powerup_costs");} }

    public static int barracks_boost_time { get { return _bc.get_param<int>("barracks_boost_time");} }

    public static bool free_upgrade_enabled { get { return _bc.get_param<bool>("free_upgrade_enabled");} }
    public static int sleep_delay { get { return _bc.get_param<int>("sleep_delay");} }
    public static float connection_time_out { get { return _bc.get_param<float>("connection_time_out");} }

    public static string[] ignorednames { get { return _bc.get_param<string[]>("ignorednames");} }

    public static string[] google_cloud_msg_id { get { return _bc.get_param<string[]>("google_cloud_msg_id");} }

    public static int ok_access_token_expiration_time { get { return _bc.get_param<int>("ok_access_token_expiration_time");} }

    public static int drag_radius_mob { get { return _bc.get_param<int>("drag_radius_mob");} }

    public static int normal_allowed_times_to_revenge { get { return _bc.get_param<int>("normal_allowed_times_to_revenge");} }
    public static int premium_allowed_times_to_revenge { get { return _bc.get_param<int>("premium_allowed_times_to_revenge");} }

    public static int[] levels { get { return _bc.get_param<int[]>("levels");} }
    public static Hashtable levels_rewards { get { return _bc.get_param<Hashtable>("levels_rewards");} }

    public static Hashtable tournaments { get { return _bc.get_param<Hashtable>("tournaments");} }
    public static int[] tournament_groups_hq_level { get { return _bc.get_param<int[]>("tournament_groups_hq_level");} }
    public static int tournament_min_group_players { get { return _bc.get_param<int>("tournament_min_group_players");} }
    public static int tournament_split_players { get { return _bc.get_param<int>("tournament_split_players");} }
    public static int tournament_active_user_time { get { return _bc.get_param<int>("tournament_active_user_time");} }
    public static int tournament_list_players { get { return _bc.get_param<int>("tournament_list_players");} }
    public static Hashtable tournament_prizes { get { return _bc.get_param<Hashtable>("tournament_prizes");} }
    public static Hashtable clan_tournaments { get { return _bc.get_param<Hashtable>("clan_tournaments");} }

    public static Hashtable items_drop_config { get { return _bc.get_param<Hashtable>("items_drop_config");} }
    public static int[] hq_rarity_levels { get { return _bc.get_param<int[]>("hq_rarity_levels");} }

    public static int actions_shard { get { return _bc.get_param<int>("actions_shard");} }

    public static Hashtable actions{ get { return _bc.get_param<Hashtable>("actions");} }    
    public static Hashtable goods { get { return _bc.get_param<Hashtable>("goods");} }
    /// <summary>
    /// Reads the same goods key as the goods property, but through get_raw_param and typed as
    /// object; it is the only getter that skips get_param and the only one whose name differs from
    /// its key.
    /// </summary>
    public static object raw_goods { get { return _bc.get_raw_param("goods");} }

    public static Hashtable clan_bonus { get { return _bc.get_param<Hashtable>("clan_bonus");} }

    public static Hashtable support_helpshift { get { return _bc.get_param<Hashtable>("support_helpshift");} }

    public static string ok_app_id { get { return _bc.get_param<string>("ok_app_id");} }
    public static string ok_app_key { get { return _bc.get_param<string>("ok_app_key");} }

    public static string ok_app_secret { get { return _bc.get_param<string>("ok_app_secret");} }

    public static string android_game_url { get { return _bc.get_param<string>("android_game_url");} }
    public static string ios_game_url { get { return _bc.get_param<string>("ios_game_url");} }

    public static int free_scroll_index { get { return _bc.get_param<int>("free_scroll_index");} }
    public static int max_scroll_level { get { return _bc.get_param<int>("max_scroll_level");} }

    public static float premium_steal_multiplier { get { return _bc.get_param<float>("premium_steal_multiplier");} }
    public static float premium_units_preduce_descount { get { return _bc.get_param<float>("premium_units_preduce_descount");} }
    public static string premium_name_color { get { return _bc.get_param<string>("premium_name_color");} }
    public static float premium_hero_bonus{ get { return _bc.get_param<float>("premium_hero_bonus");} }

    public static string video_ad_id{get { return _bc.get_param<string>("video_ad_id");} }
    public static string video_ad_zone { get { return _bc.get_param<string>("video_ad_zone");} }

    public static string tapjoy_placment_name{ get { return _bc.get_param<string>("tapjoy_placment_name");} }

    public static Hashtable[] quest_chains_order { get { return _bc.get_param<Hashtable[]>("quest_chains_order");} }

    public static Hashtable video_ads_reward{ get { return _bc.get_param<Hashtable>("video_ads_reward");} }

    /// <summary>
    /// The four selectors read Config.useApproveServer on every call, so flipping it switches all
    /// of them at once: when it is true chat_servers returns _chat_servers_approve, when false it
    /// returns _chat_servers.
    /// </summary>
    public static string[]  chat_servers { get { return !Config.useApproveServer ? _chat_servers : _chat_servers_approve; } }
    public static string[] servers { get { return !Config.useApproveServer ? _servers : _servers_approve; } }
    public static string[] static_servers { get { return !Config.useApproveServer ? _static_servers : _static_servers_approve; } }
    /// <summary>
    /// The only selector over a single string rather than a string array.
    /// </summary>
    public static string replay_url { get { return !Config.useApproveServer ? _replay_url : _replay_url_approve; } }

    public static int daily_quests_start_delay { get { return _bc.get_param<int>("daily_quests_start_delay");} }
    public static int restart_timer_normal { get { return _bc.get_param<int>("restart_timer_normal");} }
    public static int restart_timer_battles { get { return _bc.get_param<int>("restart_timer_battles");} }
    public static int restart_timer_services { get { return _bc.get_param<int>("restart_timer_services");} }

    public static Hashtable notifications_time_window{get{return _bc.get_param<Hashtable>("notifications_time_window");}}

    public static int clan_info_refresh_interval { get { return _bc.get_param<int>("clan_info_refresh_interval");}}

    /// <summary>
    /// The full System.Collections name gives the same Hashtable[] type that quest_chains_order
    /// gets through the using directive.
    /// </summary>
    public static System.Collections.Hashtable[] clan_online_indicator_colors { get { return _bc.get_param<System.Collections.Hashtable[]>("clan_online_indicator_colors");}}
}
