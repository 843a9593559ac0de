/*
 * Static editor settings: file paths for the shared config, editor items, editor skills and a
 * temporary map, two ID margins, prefab resource path lists for items and skills, and default
 * rotation, pivot, size and grid values. None of the fields is const or readonly, so any code can
 * reassign them at runtime and every later reader sees the change.
 */
using UnityEngine;

public class EditorConfig
{
	/// <summary>
	/// Starts as null; this class never assigns it.
	/// </summary>
	public static EditorField field;
	
	public static string SHARED_CONFIG_PATH = "Server/config/items/editor_shared_config.yml";
	public static string EDITORS_ITEMS_PATH = "Server/config/items/editor_items.yml";
	public static string EDITORS_SKILLS_PATH = "Server/config/items/editor_skills.yml";
	public static string TEMP_MAP_PATH = "Maps/temp_editor_scenario.tmp";

	/// <summary>
	/// Only the values 1000 and 2000 are set here; nothing in this class applies them to any ID.
	/// </summary>
	public static int EDITOR_ITEMS_ID_MARGIN = 1000;
	public static int EDITOR_SKILLS_ID_MARGIN = 2000;

	/// <summary>
	/// 24 entries, the 15 building paths first and then the 9 unit paths, so an index into the
	/// array depends on this order.
	/// </summary>
	public static string[] ITEMS_PREFABS = new string[] {
		"Prefubs/Buildings/Human/extractor",
		"Prefubs/Buildings/Gallar/extractorGallar",
		"Prefubs/Buildings/Gallar/gallar_camp",
		"Prefubs/Buildings/Gallar/gallar_stash",
		"Prefubs/Buildings/Gallar/gallar_storage",
		"Prefubs/Buildings/Gallar/hq_gallar",
		"Prefubs/Buildings/Gallar/hq_human",
		"Prefubs/Buildings/Human/human_barrak",
		"Prefubs/Buildings/Human/human_camp",
		"Prefubs/Buildings/Human/human_stash",
		"Prefubs/Buildings/Human/human_storage",
		"Prefubs/Buildings/Human/human_turret",
		"Prefubs/Buildings/Human/human_turret_2",
		"Prefubs/Buildings/Human/human_turret_3",
		"Prefubs/Buildings/Human/human_wall",

		"Prefubs/Units/Human/worker_unit",
		"Prefubs/Units/Human/melee",
		"Prefubs/Units/Human/tank",
		"Prefubs/Units/Human/damastor",
		"Prefubs/Units/Human/sniper",
		"Prefubs/Units/Gallar/gallar_worker",
		"Prefubs/Units/Gallar/gallar_warrior",
		"Prefubs/Units/Gallar/gallar_shaman",
		"Prefubs/Units/Gallar/gallar_golem"
	};

	/// <summary>
	/// 28 entries in three runs: 13 skill paths, 8 projectile paths, then 7 misc effect paths.
	/// </summary>
	public static string[] SKILLS_PREFABS = new string[] {
		"Prefubs/Skills/heal_line",
		"Prefubs/Skills/bolt",
		"Prefubs/Skills/bolt_r",
		"Prefubs/Skills/bolt_b",
		"Prefubs/Skills/fireball",
		"Prefubs/Skills/fireball_r",
		"Prefubs/Skills/fireball_b",
		"Prefubs/Skills/effect_bash",
		"Prefubs/Skills/effect_bash_r",
		"Prefubs/Skills/effect_bash_b",
		"Prefubs/Skills/effect_heal",
		"Prefubs/Skills/effect_heal_r",
		"Prefubs/Skills/effect_heal_b",

		"Prefubs/Projectiles/projectile_bash_b",
		"Prefubs/Projectiles/projectile_bash_r",
		"Prefubs/Projectiles/projectile_heal_b",
		"Prefubs/Projectiles/projectile_heal_r",
		"Prefubs/Projectiles/projectile_range_unit_b",
		"Prefubs/Projectiles/projectile_range_unit_r",
		"Prefubs/Projectiles/test_projectile",
		"Prefubs/Projectiles/test_range_unit_projectile",

		"Prefubs/Misc/muzzleflash",
		"Prefubs/Misc/explosion",
		"Prefubs/Misc/teleport_in",
		"Prefubs/Misc/teleport_out",
		"Prefubs/Misc/tank_muzzleflash",
		"Prefubs/Misc/tank_target_hit",
		"Prefubs/Misc/robot_muzzleflash"
	};

	/// <summary>
	/// Together with pivot, size and grid below, these are starting values only; reassigning them
	/// changes what later readers get.
	/// </summary>
	public static Quaternion default_rotation = new Quaternion(0.4f, 0.3f, -0.1f, 0.8f);
	public static Vector3 default_pivot = new Vector3(87f, 4.6f, 87f);
	public static float default_size = 150;
	public static bool draw_grid = false;
}
