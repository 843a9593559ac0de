/*
 * Holds a fixed in-memory catalog of asset entries, keyed first by a platform name ("web",
 * "android" or "ios") and then by a path-like asset name, with a BundleInfo recorded for each
 * pair. A single static collection initializer builds all of it the first time the class is
 * touched, and there are no methods, so lookup and any handling of a missing platform or asset
 * fall to the code that reads the field. The same path carries different numbers per platform:
 * "textures/gallar_extractor_texture_rgb" is built with (0,176) under web, (1,60) under android
 * and (3,80) under ios. Entries tied to a language pass "en" or "ru" as the third constructor
 * argument, matching the language folder in their path; all others pass string.Empty.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Has no instance state, so creating an instance gives access to nothing beyond the static catalog
/// below.
/// </summary>
public class BundlesList 
{
    /// <summary>
    /// Outer key is the platform and inner key the asset path, both compared case-sensitively by
    /// the default string comparer. The indexer throws KeyNotFoundException for an absent key, and
    /// the key sets differ by platform: "dialogs/en/tutorial_en" exists only under android and ios,
    /// and "textures/gallar_lab_texture_rgb" only under android. The intro video is "video/intro"
    /// of type BUNDLE on web but "video/en/intro.mp4" and "video/ru/intro.mp4" of type BINARY on
    /// android and ios. A repeated path within one platform makes the initializer throw, and any
    /// code can change the field or its contents.
    /// </summary>
    public static Dictionary<string, Dictionary<string, BundleInfo>> bundles_info = new Dictionary<string, Dictionary<string, BundleInfo>>()
    {
        {"web", new Dictionary<string, BundleInfo>()
            {
                {
                    "textures/gallar_extractor_texture_rgb", new BundleInfo(0,176,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_extractor_texture_a", new BundleInfo(0,23,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_turret_3", new BundleInfo(0,74,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_turret_3_illiminum", new BundleInfo(0,70,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/effect8", new BundleInfo(0,65,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_barrak_texture", new BundleInfo(0,80,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_camp_texture", new BundleInfo(0,72,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/camp_gallar_001_normal", new BundleInfo(0,126,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/alpha_gallar_clan_hall_30_04_2013", new BundleInfo(0,66,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_mechfactory_texture", new BundleInfo(0,76,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_turret_1", new BundleInfo(0,70,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_turret_1_illiminum", new BundleInfo(0,67,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_turret_2", new BundleInfo(0,63,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_turret_2_illiminum", new BundleInfo(0,34,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_stash_texture_rgb", new BundleInfo(0,68,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_stash_texture_a", new BundleInfo(0,7,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/glow", new BundleInfo(0,14,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_storage_texture_rgb", new BundleInfo(0,70,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_storage_texture_a", new BundleInfo(0,23,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_wall_new", new BundleInfo(0,39,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/effect4", new BundleInfo(0,29,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/foreceall_alpha", new BundleInfo(0,16,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_headquater_texture", new BundleInfo(0,88,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_barak_elit_rgb", new BundleInfo(0,52,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_artillery_turret", new BundleInfo(0,55,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_barack_fix", new BundleInfo(0,58,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_camp_fix_rgb", new BundleInfo(0,56,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_clan_hall_fix_rgb", new BundleInfo(0,61,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_mech_factory_fix", new BundleInfo(0,120,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_gaus_turret_texture_colored", new BundleInfo(0,339,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/turret_human_04_001_normal", new BundleInfo(0,77,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_machinegun_texture", new BundleInfo(0,62,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_plasma_texture_rgb", new BundleInfo(0,62,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/texture_proton_generator_s1-4_fix", new BundleInfo(0,48,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_rocker_launcher_texture", new BundleInfo(0,62,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_stash_rgb", new BundleInfo(0,61,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_stash_texture_a", new BundleInfo(0,6,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/texture_walls_rgb", new BundleInfo(0,157,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/texture_walls_a", new BundleInfo(0,7,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/crane_texture", new BundleInfo(0,85,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_annihilator_gun_texture", new BundleInfo(0,58,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_bomb_texture", new BundleInfo(0,14,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_skat_texture", new BundleInfo(0,87,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_extractor_all", new BundleInfo(0,93,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_hq_texture", new BundleInfo(0,822,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_lab_rgb", new BundleInfo(0,79,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/shock_wave", new BundleInfo(0,17,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_storage_texture", new BundleInfo(0,87,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_storage_reflection", new BundleInfo(0,9,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_trap_distor_texture", new BundleInfo(0,20,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/n_trap_teleport_texture", new BundleInfo(0,29,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_avatar_texture", new BundleInfo(1,25,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_golem_texture_rgb", new BundleInfo(0,66,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_golem_texture_1a", new BundleInfo(0,17,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_icemage_texture", new BundleInfo(0,106,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_shaman_texture", new BundleInfo(0,98,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_warrior_texture", new BundleInfo(0,92,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_witch_texture", new BundleInfo(0,84,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_worker_texture", new BundleInfo(0,92,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_shadow_texture", new BundleInfo(0,85,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/bfr_muzzleflash", new BundleInfo(0,15,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_bfr_texture_rgb", new BundleInfo(0,94,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/fireball", new BundleInfo(0,4,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_bomber_texture_rgb", new BundleInfo(0,76,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_dropship_texture", new BundleInfo(0,61,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/plasma_ball", new BundleInfo(0,3,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_damastor_texture_rgb", new BundleInfo(0,68,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_drone_texture", new BundleInfo(0,8,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_healer_texture_rgb", new BundleInfo(0,60,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_hero_texture_rgb", new BundleInfo(0,94,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_hero_normal", new BundleInfo(0,194,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_killer_texture_colored", new BundleInfo(0,227,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/killer_human_normal", new BundleInfo(0,163,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_shocker_texture_high", new BundleInfo(0,86,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_shocker_texture", new BundleInfo(0,26,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_shocker_texture_new", new BundleInfo(0,28,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_sniper_texture", new BundleInfo(0,26,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/texture_aura_human_middle_fix", new BundleInfo(0,71,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_chemist_texture", new BundleInfo(0,78,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/default-particle", new BundleInfo(0,6,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_tank_texture_v2", new BundleInfo(0,51,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_theif_texture_rgb", new BundleInfo(0,212,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/worker_tex", new BundleInfo(0,79,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "music/music_battle", new BundleInfo(1,1840,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "music/music_builder", new BundleInfo(1,1947,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "music/music_pvp_battle", new BundleInfo(1,1935,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/ny_spruse_texture", new BundleInfo(6,31,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/ny_swag_texture", new BundleInfo(6,18,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/ray_texture", new BundleInfo(0,7,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/large_pack_scroll_texture", new BundleInfo(0,89,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/star_partical_texture", new BundleInfo(0,5,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/huge_pack_scroll_texture", new BundleInfo(0,85,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/small_pack_scroll_texture", new BundleInfo(0,91,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/ring", new BundleInfo(0,11,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/blow_effect_texture", new BundleInfo(0,6,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/medium_pack_scroll_texture", new BundleInfo(0,88,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/black_hole_texture", new BundleInfo(0,26,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/explosion_texture", new BundleInfo(0,19,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/sparkels_texture", new BundleInfo(0,2,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/flag_texture", new BundleInfo(3,89,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/turel_lamps_04", new BundleInfo(0,20,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/effect3", new BundleInfo(0,11,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/terrain_props_2", new BundleInfo(0,317,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/terrain_grass1png", new BundleInfo(0,65,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/terrain_land_04", new BundleInfo(0,1150,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/terrain_cliffs_1", new BundleInfo(0,238,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/jungle_water_002_uv", new BundleInfo(0,24,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/hero_control_task_en", new BundleInfo(0,25,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/other_en", new BundleInfo(0,99,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_1_en", new BundleInfo(0,66,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_10_en", new BundleInfo(0,91,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_11_en", new BundleInfo(0,59,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_12_en", new BundleInfo(0,104,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_13_en", new BundleInfo(0,116,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_14_en", new BundleInfo(0,104,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_15_en", new BundleInfo(0,90,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_16_en", new BundleInfo(0,197,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_17_en", new BundleInfo(0,121,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_18_en", new BundleInfo(0,193,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_19_en", new BundleInfo(0,166,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_2_en", new BundleInfo(0,40,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_20_en", new BundleInfo(0,75,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_21_en", new BundleInfo(0,161,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_22_en", new BundleInfo(0,126,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_23_en", new BundleInfo(0,157,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_24_en", new BundleInfo(0,117,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_25_en", new BundleInfo(0,188,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_26_en", new BundleInfo(0,174,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_27_en", new BundleInfo(0,157,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_28_en", new BundleInfo(0,85,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_29_en", new BundleInfo(0,111,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_3_en", new BundleInfo(0,46,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_30_en", new BundleInfo(0,148,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_31_en", new BundleInfo(0,128,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_32_en", new BundleInfo(0,157,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_33_en", new BundleInfo(0,197,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_34_en", new BundleInfo(0,128,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_35_en", new BundleInfo(0,103,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_36_en", new BundleInfo(0,139,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_37_en", new BundleInfo(0,131,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_38_en", new BundleInfo(0,191,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_39_en", new BundleInfo(0,114,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_4_en", new BundleInfo(0,74,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_40_en", new BundleInfo(0,111,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_41_en", new BundleInfo(0,80,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_42_en", new BundleInfo(0,126,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_43_en", new BundleInfo(0,86,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_44_en", new BundleInfo(0,132,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_45_en", new BundleInfo(0,127,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_46_en", new BundleInfo(0,126,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_47_en", new BundleInfo(0,198,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_48_en", new BundleInfo(0,129,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_49_en", new BundleInfo(0,97,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_5_en", new BundleInfo(0,131,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_50_en", new BundleInfo(0,90,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_6_en", new BundleInfo(0,90,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_7_en", new BundleInfo(0,41,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_8_en", new BundleInfo(0,85,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_9_en", new BundleInfo(0,71,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pvp_task_en", new BundleInfo(0,92,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/tutorial_ru", new BundleInfo(1,1106,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/hero_control_task_ru", new BundleInfo(0,39,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/other_ru", new BundleInfo(0,87,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_1_ru", new BundleInfo(0,81,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_10_ru", new BundleInfo(0,84,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_11_ru", new BundleInfo(0,54,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_12_ru", new BundleInfo(0,103,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_13_ru", new BundleInfo(0,108,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_14_ru", new BundleInfo(0,105,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_15_ru", new BundleInfo(0,84,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_16_ru", new BundleInfo(0,150,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_17_ru", new BundleInfo(0,108,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_18_ru", new BundleInfo(0,161,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_19_ru", new BundleInfo(0,153,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_2_ru", new BundleInfo(0,48,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_20_ru", new BundleInfo(0,68,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_21_ru", new BundleInfo(0,151,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_22_ru", new BundleInfo(0,117,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_23_ru", new BundleInfo(0,140,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_24_ru", new BundleInfo(0,96,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_25_ru", new BundleInfo(0,169,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_26_ru", new BundleInfo(0,171,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_27_ru", new BundleInfo(0,147,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_28_ru", new BundleInfo(0,77,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_29_ru", new BundleInfo(0,88,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_3_ru", new BundleInfo(0,51,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_30_ru", new BundleInfo(0,124,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_31_ru", new BundleInfo(0,123,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_32_ru", new BundleInfo(0,144,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_33_ru", new BundleInfo(0,160,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_34_ru", new BundleInfo(0,139,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_35_ru", new BundleInfo(0,97,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_36_ru", new BundleInfo(0,133,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_37_ru", new BundleInfo(0,117,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_38_ru", new BundleInfo(0,183,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_39_ru", new BundleInfo(0,100,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_4_ru", new BundleInfo(0,69,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_40_ru", new BundleInfo(0,114,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_41_ru", new BundleInfo(0,75,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_42_ru", new BundleInfo(0,103,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_43_ru", new BundleInfo(0,82,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_44_ru", new BundleInfo(0,114,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_45_ru", new BundleInfo(0,107,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_46_ru", new BundleInfo(0,111,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_47_ru", new BundleInfo(0,171,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_48_ru", new BundleInfo(0,117,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_49_ru", new BundleInfo(0,68,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_5_ru", new BundleInfo(0,118,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_50_ru", new BundleInfo(0,87,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_6_ru", new BundleInfo(0,88,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_7_ru", new BundleInfo(0,42,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_8_ru", new BundleInfo(0,77,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_9_ru", new BundleInfo(0,61,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pvp_task_ru", new BundleInfo(0,127,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/ragescrolltex", new BundleInfo(0,128,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/couragescrolltex", new BundleInfo(0,43,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "video/intro", new BundleInfo(0,18784,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                }
        }},
        {"android", new Dictionary<string, BundleInfo>()
            {
                {
                    "textures/gallar_extractor_texture_rgb", new BundleInfo(1,60,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_extractor_texture_a", new BundleInfo(1,22,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_turret_3", new BundleInfo(0,74,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_turret_3_illiminum", new BundleInfo(0,71,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/effect8", new BundleInfo(0,73,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_barrak_texture", new BundleInfo(0,55,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_camp_texture", new BundleInfo(0,56,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/camp_gallar_001_normal", new BundleInfo(0,49,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/alpha_gallar_clan_hall_30_04_2013", new BundleInfo(0,54,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_mechfactory_texture", new BundleInfo(0,57,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_turret_1", new BundleInfo(0,69,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_turret_1_illiminum", new BundleInfo(0,67,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_turret_2", new BundleInfo(0,61,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_turret_2_illiminum", new BundleInfo(0,35,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_stash_texture_rgb", new BundleInfo(0,65,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_stash_texture_a", new BundleInfo(0,7,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/glow", new BundleInfo(0,13,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_storage_texture_rgb", new BundleInfo(0,70,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_storage_texture_a", new BundleInfo(0,25,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_wall_new", new BundleInfo(0,26,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/effect4", new BundleInfo(0,31,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/foreceall_alpha", new BundleInfo(0,16,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_headquater_texture", new BundleInfo(0,81,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_barak_elit_rgb", new BundleInfo(0,47,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_artillery_turret", new BundleInfo(0,55,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_barack_fix", new BundleInfo(0,54,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_camp_fix_rgb", new BundleInfo(0,51,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_clan_hall_fix_rgb", new BundleInfo(0,56,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_mech_factory_fix", new BundleInfo(1,37,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_gaus_turret_texture_colored", new BundleInfo(1,97,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/turret_human_04_001_normal", new BundleInfo(1,36,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_machinegun_texture", new BundleInfo(0,60,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_plasma_texture_rgb", new BundleInfo(0,62,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/texture_proton_generator_s1-4_fix", new BundleInfo(0,49,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_rocker_launcher_texture", new BundleInfo(0,63,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_stash_rgb", new BundleInfo(0,54,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_stash_texture_a", new BundleInfo(0,6,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/texture_walls_rgb", new BundleInfo(0,150,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/texture_walls_a", new BundleInfo(0,7,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/crane_texture", new BundleInfo(0,87,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_annihilator_gun_texture", new BundleInfo(0,56,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_bomb_texture", new BundleInfo(0,14,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_skat_texture", new BundleInfo(0,87,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_extractor_all", new BundleInfo(0,92,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_hq_texture", new BundleInfo(0,772,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_lab_rgb", new BundleInfo(0,80,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/shock_wave", new BundleInfo(0,16,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_storage_texture", new BundleInfo(0,82,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_storage_reflection", new BundleInfo(0,8,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_trap_distor_texture", new BundleInfo(0,20,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/n_trap_teleport_texture", new BundleInfo(0,18,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_avatar_texture", new BundleInfo(5,33,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_golem_texture_rgb", new BundleInfo(0,68,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_golem_texture_1a", new BundleInfo(0,18,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_icemage_texture", new BundleInfo(0,124,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_shaman_texture", new BundleInfo(0,84,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_warrior_texture", new BundleInfo(0,109,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_witch_texture", new BundleInfo(0,72,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_worker_texture", new BundleInfo(0,91,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_shadow_texture", new BundleInfo(0,79,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/bfr_muzzleflash", new BundleInfo(0,12,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_bfr_texture_rgb", new BundleInfo(0,91,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/fireball", new BundleInfo(0,3,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_bomber_texture_rgb", new BundleInfo(0,69,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_dropship_texture", new BundleInfo(0,47,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/plasma_ball", new BundleInfo(0,3,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_damastor_texture_rgb", new BundleInfo(0,68,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_drone_texture", new BundleInfo(1,7,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_healer_texture_rgb", new BundleInfo(0,61,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_hero_texture_rgb", new BundleInfo(0,89,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_hero_normal", new BundleInfo(0,88,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_killer_texture_colored", new BundleInfo(1,75,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/killer_human_normal", new BundleInfo(1,76,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_shocker_texture_high", new BundleInfo(0,86,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_shocker_texture", new BundleInfo(0,26,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_shocker_texture_new", new BundleInfo(0,28,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_sniper_texture", new BundleInfo(0,27,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/texture_aura_human_middle_fix", new BundleInfo(0,71,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_chemist_texture", new BundleInfo(0,75,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/default-particle", new BundleInfo(0,5,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_tank_texture_v2", new BundleInfo(0,48,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/human_theif_texture_rgb", new BundleInfo(1,71,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/worker_tex", new BundleInfo(0,79,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "music/music_battle", new BundleInfo(1,1947,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "music/music_builder", new BundleInfo(1,2055,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "music/music_pvp_battle", new BundleInfo(1,2049,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/ny_spruse_texture", new BundleInfo(0,30,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/ny_swag_texture", new BundleInfo(0,17,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/ray_texture", new BundleInfo(0,6,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/large_pack_scroll_texture", new BundleInfo(0,91,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/star_partical_texture", new BundleInfo(0,4,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/huge_pack_scroll_texture", new BundleInfo(0,85,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/small_pack_scroll_texture", new BundleInfo(0,92,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/ring", new BundleInfo(0,5,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/blow_effect_texture", new BundleInfo(0,5,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/medium_pack_scroll_texture", new BundleInfo(0,89,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/black_hole_texture", new BundleInfo(0,27,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/explosion_texture", new BundleInfo(0,18,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/sparkels_texture", new BundleInfo(0,1,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/flag_texture", new BundleInfo(3,95,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/gallar_lab_texture_rgb", new BundleInfo(0,48,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/turel_lamps_04", new BundleInfo(0,25,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/hero_control_task_en", new BundleInfo(2,26,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/other_en", new BundleInfo(2,109,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_1_en", new BundleInfo(2,72,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_10_en", new BundleInfo(2,100,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_11_en", new BundleInfo(2,64,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_12_en", new BundleInfo(2,115,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_13_en", new BundleInfo(2,129,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_14_en", new BundleInfo(2,116,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_15_en", new BundleInfo(2,99,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_16_en", new BundleInfo(2,221,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_17_en", new BundleInfo(2,134,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_18_en", new BundleInfo(2,213,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_19_en", new BundleInfo(2,186,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_2_en", new BundleInfo(2,42,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_20_en", new BundleInfo(2,81,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_21_en", new BundleInfo(2,176,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_22_en", new BundleInfo(2,142,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_23_en", new BundleInfo(2,177,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_24_en", new BundleInfo(2,126,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_25_en", new BundleInfo(2,208,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_26_en", new BundleInfo(2,194,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_27_en", new BundleInfo(2,177,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_28_en", new BundleInfo(2,94,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_29_en", new BundleInfo(2,125,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_3_en", new BundleInfo(2,49,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_30_en", new BundleInfo(2,165,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_31_en", new BundleInfo(2,141,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_32_en", new BundleInfo(2,167,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_33_en", new BundleInfo(2,218,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_34_en", new BundleInfo(2,142,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_35_en", new BundleInfo(2,113,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_36_en", new BundleInfo(2,156,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_37_en", new BundleInfo(2,144,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_38_en", new BundleInfo(2,215,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_39_en", new BundleInfo(2,127,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_4_en", new BundleInfo(2,81,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_40_en", new BundleInfo(2,121,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_41_en", new BundleInfo(2,86,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_42_en", new BundleInfo(2,140,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_43_en", new BundleInfo(2,95,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_44_en", new BundleInfo(2,146,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_45_en", new BundleInfo(2,142,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_46_en", new BundleInfo(2,140,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_47_en", new BundleInfo(2,219,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_48_en", new BundleInfo(2,144,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_49_en", new BundleInfo(2,108,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_5_en", new BundleInfo(2,147,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_50_en", new BundleInfo(2,99,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_6_en", new BundleInfo(2,100,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_7_en", new BundleInfo(2,43,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_8_en", new BundleInfo(2,93,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pve_9_en", new BundleInfo(2,75,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/pvp_task_en", new BundleInfo(4,102,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/tutorial_ru", new BundleInfo(5,1325,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/hero_control_task_ru", new BundleInfo(2,42,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/other_ru", new BundleInfo(3,118,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_1_ru", new BundleInfo(2,89,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_10_ru", new BundleInfo(2,96,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_11_ru", new BundleInfo(2,61,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_12_ru", new BundleInfo(2,120,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_13_ru", new BundleInfo(2,125,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_14_ru", new BundleInfo(2,123,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_15_ru", new BundleInfo(2,97,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_16_ru", new BundleInfo(2,175,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_17_ru", new BundleInfo(2,126,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_18_ru", new BundleInfo(2,191,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_19_ru", new BundleInfo(2,178,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_2_ru", new BundleInfo(2,51,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_20_ru", new BundleInfo(2,78,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_21_ru", new BundleInfo(2,176,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_22_ru", new BundleInfo(2,137,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_23_ru", new BundleInfo(2,164,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_24_ru", new BundleInfo(2,110,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_25_ru", new BundleInfo(2,196,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_26_ru", new BundleInfo(2,200,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_27_ru", new BundleInfo(2,171,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_28_ru", new BundleInfo(2,89,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_29_ru", new BundleInfo(2,101,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_3_ru", new BundleInfo(2,56,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_30_ru", new BundleInfo(2,144,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_31_ru", new BundleInfo(2,143,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_32_ru", new BundleInfo(2,170,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_33_ru", new BundleInfo(2,187,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_34_ru", new BundleInfo(2,162,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_35_ru", new BundleInfo(2,111,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_36_ru", new BundleInfo(2,156,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_37_ru", new BundleInfo(2,135,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_38_ru", new BundleInfo(2,213,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_39_ru", new BundleInfo(2,116,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_4_ru", new BundleInfo(2,80,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_40_ru", new BundleInfo(2,134,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_41_ru", new BundleInfo(2,86,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_42_ru", new BundleInfo(2,119,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_43_ru", new BundleInfo(2,94,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_44_ru", new BundleInfo(2,132,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_45_ru", new BundleInfo(2,123,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_46_ru", new BundleInfo(2,127,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_47_ru", new BundleInfo(2,202,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_48_ru", new BundleInfo(2,137,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_49_ru", new BundleInfo(2,78,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_5_ru", new BundleInfo(2,137,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_50_ru", new BundleInfo(2,100,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_6_ru", new BundleInfo(2,101,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_7_ru", new BundleInfo(2,46,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_8_ru", new BundleInfo(2,88,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pve_9_ru", new BundleInfo(2,70,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/ru/pvp_task_ru", new BundleInfo(2,143,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "dialogs/en/tutorial_en", new BundleInfo(1,1092,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/terrain_grass1png", new BundleInfo(8,64,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/effect3", new BundleInfo(8,11,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/terrain_land_04", new BundleInfo(8,1155,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/jungle_water_002_uv", new BundleInfo(8,13,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/terrain_props_2", new BundleInfo(7,323,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/terrain_cliffs_1", new BundleInfo(7,235,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/ragescrolltex", new BundleInfo(0,128,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "textures/couragescrolltex", new BundleInfo(0,43,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                },
                {
                    "video/en/intro.mp4", new BundleInfo(1,5060,"en",BundleInfo.BUNDLE_TYPE.BINARY)
                },
                {
                    "video/ru/intro.mp4", new BundleInfo(1,5053,"ru",BundleInfo.BUNDLE_TYPE.BINARY)
                }
        }},
            {"ios", new Dictionary<string, BundleInfo>()
                {
                               {
                                   "textures/gallar_extractor_texture_rgb", new BundleInfo(3,80,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/gallar_extractor_texture_a", new BundleInfo(3,31,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/gallar_turret_3", new BundleInfo(2,80,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/gallar_turret_3_illiminum", new BundleInfo(2,86,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/effect8", new BundleInfo(2,127,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/gallar_barrak_texture", new BundleInfo(2,88,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/gallar_camp_texture", new BundleInfo(2,83,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/camp_gallar_001_normal", new BundleInfo(2,81,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/alpha_gallar_clan_hall_30_04_2013", new BundleInfo(2,78,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/gallar_mechfactory_texture", new BundleInfo(2,79,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/gallar_turret_1", new BundleInfo(2,78,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/gallar_turret_1_illiminum", new BundleInfo(2,89,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/gallar_turret_2", new BundleInfo(2,70,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/gallar_turret_2_illiminum", new BundleInfo(2,33,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/gallar_stash_texture_rgb", new BundleInfo(2,81,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/gallar_stash_texture_a", new BundleInfo(2,10,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/glow", new BundleInfo(2,19,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/gallar_storage_texture_rgb", new BundleInfo(2,91,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/gallar_storage_texture_a", new BundleInfo(2,31,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/gallar_wall_new", new BundleInfo(2,51,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/effect4", new BundleInfo(2,28,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/foreceall_alpha", new BundleInfo(2,16,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/gallar_headquater_texture", new BundleInfo(2,81,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/human_barak_elit_rgb", new BundleInfo(3,78,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/human_artillery_turret", new BundleInfo(2,90,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/human_barack_fix", new BundleInfo(2,88,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/human_camp_fix_rgb", new BundleInfo(2,88,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/human_clan_hall_fix_rgb", new BundleInfo(2,90,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/human_mech_factory_fix", new BundleInfo(3,57,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },                               
                               {
                                   "textures/human_machinegun_texture", new BundleInfo(2,96,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/human_plasma_texture_rgb", new BundleInfo(2,99,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/texture_proton_generator_s1-4_fix", new BundleInfo(2,82,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/human_rocker_launcher_texture", new BundleInfo(2,96,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/human_stash_rgb", new BundleInfo(2,89,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/human_stash_texture_a", new BundleInfo(2,8,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/texture_walls_rgb", new BundleInfo(2,288,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/texture_walls_a", new BundleInfo(2,12,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/crane_texture", new BundleInfo(2,55,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/human_annihilator_gun_texture", new BundleInfo(2,86,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/human_bomb_texture", new BundleInfo(2,21,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/human_skat_texture", new BundleInfo(2,110,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/human_extractor_all", new BundleInfo(2,113,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/human_hq_texture", new BundleInfo(2,1122,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/human_lab_rgb", new BundleInfo(2,113,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/shock_wave", new BundleInfo(2,9,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/human_storage_texture", new BundleInfo(2,109,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/human_storage_reflection", new BundleInfo(2,9,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/human_trap_distor_texture", new BundleInfo(2,27,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/n_trap_teleport_texture", new BundleInfo(2,25,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/gallar_avatar_texture", new BundleInfo(4,25,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/gallar_golem_texture_rgb", new BundleInfo(2,81,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/gallar_golem_texture_1a", new BundleInfo(2,22,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/gallar_icemage_texture", new BundleInfo(2,101,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/gallar_shaman_texture", new BundleInfo(2,85,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/gallar_warrior_texture", new BundleInfo(2,91,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/gallar_witch_texture", new BundleInfo(2,83,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/gallar_worker_texture", new BundleInfo(2,85,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/gallar_shadow_texture", new BundleInfo(2,80,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/bfr_muzzleflash", new BundleInfo(2,9,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/human_bfr_texture_rgb", new BundleInfo(2,109,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/fireball", new BundleInfo(2,6,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/human_bomber_texture_rgb", new BundleInfo(2,98,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/human_dropship_texture", new BundleInfo(2,47,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/plasma_ball", new BundleInfo(2,4,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/human_damastor_texture_rgb", new BundleInfo(2,96,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/human_drone_texture", new BundleInfo(2,7,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/human_healer_texture_rgb", new BundleInfo(2,92,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/human_hero_texture_rgb", new BundleInfo(2,110,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/human_hero_normal", new BundleInfo(2,110,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/human_killer_texture_colored", new BundleInfo(3,99,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/killer_human_normal", new BundleInfo(3,103,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/human_shocker_texture_high", new BundleInfo(2,111,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/human_shocker_texture", new BundleInfo(2,28,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/human_shocker_texture_new", new BundleInfo(2,30,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/human_sniper_texture", new BundleInfo(2,32,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/texture_aura_human_middle_fix", new BundleInfo(2,100,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/human_chemist_texture", new BundleInfo(2,102,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/default-particle", new BundleInfo(2,6,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/human_tank_texture_v2", new BundleInfo(2,79,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/human_theif_texture_rgb", new BundleInfo(3,103,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/worker_tex", new BundleInfo(2,97,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "music/music_battle", new BundleInfo(4,1947,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "music/music_builder", new BundleInfo(4,2055,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "music/music_pvp_battle", new BundleInfo(4,2049,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/ny_spruse_texture", new BundleInfo(3,33,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/ny_swag_texture", new BundleInfo(3,84,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/ray_texture", new BundleInfo(2,10,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/large_pack_scroll_texture", new BundleInfo(2,91,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/star_partical_texture", new BundleInfo(2,5,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/huge_pack_scroll_texture", new BundleInfo(2,90,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/small_pack_scroll_texture", new BundleInfo(2,95,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/ring", new BundleInfo(2,6,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/blow_effect_texture", new BundleInfo(2,7,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/medium_pack_scroll_texture", new BundleInfo(2,92,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/black_hole_texture", new BundleInfo(2,27,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/explosion_texture", new BundleInfo(2,23,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/sparkels_texture", new BundleInfo(2,3,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/flag_texture", new BundleInfo(5,95,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/human_gaus_turret_texture_colored", new BundleInfo(1,117,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/turret_human_04_001_normal", new BundleInfo(1,70,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },                               
                               {
                                   "dialogs/en/hero_control_task_en", new BundleInfo(1,26,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/other_en", new BundleInfo(2,109,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_1_en", new BundleInfo(1,72,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_10_en", new BundleInfo(1,100,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_11_en", new BundleInfo(1,64,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_12_en", new BundleInfo(1,115,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_13_en", new BundleInfo(1,129,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_14_en", new BundleInfo(1,116,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_15_en", new BundleInfo(1,99,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_16_en", new BundleInfo(1,221,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_17_en", new BundleInfo(1,134,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_18_en", new BundleInfo(1,213,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_19_en", new BundleInfo(1,186,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_2_en", new BundleInfo(1,42,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_20_en", new BundleInfo(1,81,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_21_en", new BundleInfo(1,176,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_22_en", new BundleInfo(1,142,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_23_en", new BundleInfo(1,177,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_24_en", new BundleInfo(1,126,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_25_en", new BundleInfo(1,208,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_26_en", new BundleInfo(1,194,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_27_en", new BundleInfo(1,177,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_28_en", new BundleInfo(1,94,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_29_en", new BundleInfo(1,125,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_3_en", new BundleInfo(1,49,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_30_en", new BundleInfo(1,165,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_31_en", new BundleInfo(1,141,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_32_en", new BundleInfo(1,167,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_33_en", new BundleInfo(1,218,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_34_en", new BundleInfo(1,142,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_35_en", new BundleInfo(1,113,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_36_en", new BundleInfo(1,156,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_37_en", new BundleInfo(1,144,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_38_en", new BundleInfo(1,215,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_39_en", new BundleInfo(1,127,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_4_en", new BundleInfo(1,81,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_40_en", new BundleInfo(1,121,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_41_en", new BundleInfo(1,86,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_42_en", new BundleInfo(1,140,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_43_en", new BundleInfo(1,95,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_44_en", new BundleInfo(1,146,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_45_en", new BundleInfo(1,142,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_46_en", new BundleInfo(1,140,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_47_en", new BundleInfo(1,219,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_48_en", new BundleInfo(1,144,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_49_en", new BundleInfo(1,108,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_5_en", new BundleInfo(1,147,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_50_en", new BundleInfo(1,99,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_6_en", new BundleInfo(1,100,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_7_en", new BundleInfo(1,43,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_8_en", new BundleInfo(1,93,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pve_9_en", new BundleInfo(1,76,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/pvp_task_en", new BundleInfo(1,102,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/tutorial_ru", new BundleInfo(3,1325,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/hero_control_task_ru", new BundleInfo(1,42,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/other_ru", new BundleInfo(3,118,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_1_ru", new BundleInfo(1,89,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_10_ru", new BundleInfo(1,96,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_11_ru", new BundleInfo(1,61,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_12_ru", new BundleInfo(1,120,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_13_ru", new BundleInfo(1,125,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_14_ru", new BundleInfo(1,123,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_15_ru", new BundleInfo(1,97,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_16_ru", new BundleInfo(1,175,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_17_ru", new BundleInfo(1,126,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_18_ru", new BundleInfo(1,191,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_19_ru", new BundleInfo(1,178,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_2_ru", new BundleInfo(1,51,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_20_ru", new BundleInfo(1,78,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_21_ru", new BundleInfo(1,176,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_22_ru", new BundleInfo(1,137,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_23_ru", new BundleInfo(1,164,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_24_ru", new BundleInfo(1,110,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_25_ru", new BundleInfo(1,196,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_26_ru", new BundleInfo(1,200,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_27_ru", new BundleInfo(1,171,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_28_ru", new BundleInfo(1,89,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_29_ru", new BundleInfo(1,101,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_3_ru", new BundleInfo(1,56,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_30_ru", new BundleInfo(1,144,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_31_ru", new BundleInfo(1,143,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_32_ru", new BundleInfo(1,170,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_33_ru", new BundleInfo(1,187,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_34_ru", new BundleInfo(1,162,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_35_ru", new BundleInfo(1,111,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_36_ru", new BundleInfo(1,156,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_37_ru", new BundleInfo(1,135,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_38_ru", new BundleInfo(1,213,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_39_ru", new BundleInfo(1,116,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_4_ru", new BundleInfo(1,80,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_40_ru", new BundleInfo(1,134,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_41_ru", new BundleInfo(1,86,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_42_ru", new BundleInfo(1,119,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_43_ru", new BundleInfo(1,94,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_44_ru", new BundleInfo(1,132,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_45_ru", new BundleInfo(1,123,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_46_ru", new BundleInfo(1,127,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_47_ru", new BundleInfo(1,202,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_48_ru", new BundleInfo(1,137,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_49_ru", new BundleInfo(1,78,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_5_ru", new BundleInfo(1,137,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_50_ru", new BundleInfo(1,100,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_6_ru", new BundleInfo(1,101,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_7_ru", new BundleInfo(1,46,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_8_ru", new BundleInfo(1,88,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pve_9_ru", new BundleInfo(1,70,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/ru/pvp_task_ru", new BundleInfo(1,143,"ru",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "dialogs/en/tutorial_en", new BundleInfo(0,1092,"en",BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/terrain_land_04", new BundleInfo(2,1167,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/terrain_grass1png", new BundleInfo(2,68,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/jungle_water_002_uv", new BundleInfo(2,14,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/effect3", new BundleInfo(2,10,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/terrain_props_2", new BundleInfo(0,1178,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/terrain_cliffs_1", new BundleInfo(0,850,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/ragescrolltex", new BundleInfo(0,128,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "textures/couragescrolltex", new BundleInfo(0,43,string.Empty,BundleInfo.BUNDLE_TYPE.BUNDLE)
                               },
                               {
                                   "video/en/intro.mp4", new BundleInfo(0,5060,"en",BundleInfo.BUNDLE_TYPE.BINARY)
                               },
                               {
                                   "video/ru/intro.mp4", new BundleInfo(0,5053,"ru",BundleInfo.BUNDLE_TYPE.BINARY)
                               }
                }}
            };
}
