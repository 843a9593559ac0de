/*
 * Turns a target bit mask into localized labels for skill dialogs and finds game objects inside a
 * sphere with Unity physics. The target-mask queries first turn the bits into a physics layer mask
 * built from the player's own layer and the opposing player's layer. They then keep each hit only
 * if the object's own mask for that player shares a bit with the request.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class ObjectsInRadiusManager {

	public const int TARGET_ME = 1;
	public const int TARGET_ALLY_UNIT = 2;
	public const int TARGET_ALLY_BUILDING = 4;

	public const int TARGET_ENEMY_BUILDINS = 8;
	public const int TARGET_ENEMY_WALL = 16;
	public const int TARGET_ENEMY_TURRET = 32;
	public const int TARGET_ENEMY_RESOURCE = 64;
	public const int TARGET_ENEMY_UNITS = 128;
	public const int TARGET_ENEMY_TRAPS = 256;
	/// <summary>
	/// TARGET_ENEMY is 504, every enemy bit from 8 to 256; TARGET_ALLY is 7.
	/// </summary>
	public const int TARGET_ENEMY = TARGET_ENEMY_BUILDINS | TARGET_ENEMY_WALL | TARGET_ENEMY_TURRET | TARGET_ENEMY_RESOURCE | TARGET_ENEMY_UNITS | TARGET_ENEMY_TRAPS;
	public const int TARGET_ALLY = TARGET_ALLY_UNIT | TARGET_ALLY_BUILDING | TARGET_ME;

	/// <summary>
	/// Reads the mask, the primary bits and the multiplier from the skill's parameters, with 0 and
	/// 1.0 as defaults for the last two.
	/// </summary>
	public static string[] check_targets(Baseclass skill) {
		return check_targets(skill.get_param<int>("_target"),
				skill.get_param<int>("_primary_target", 0),
				skill.get_param<float>("_primary_multiplier", 1.0f)
				);
	}

	public static string[] check_targets(SkillBase skill) {
		return check_targets(skill.target, skill.primary_target, skill.primary_multiplier);
	}

	public static string[] check_targets(int mask, int primary_target = 0, float primary_mltiplier = 1.0f) {
		List<string> target_lst = new List<string>();

		// Exactly buildings, walls and units (mask 152) gets one generic enemy label instead of
		// three; any extra bit falls through to the per-bit list.
		if (mask == (TARGET_ENEMY_BUILDINS | TARGET_ENEMY_WALL | TARGET_ENEMY_UNITS)) {
			target_lst.Add(LanguageManager.get_key("skill_dialog_target_enemy"));
			return target_lst.ToArray();
		}

		if (mask == (TARGET_ENEMY)) {
			target_lst.Add(LanguageManager.get_key("skill_dialog_target_all_enemy"));
			return target_lst.ToArray();
		}

		Dictionary<int, string> targets = new Dictionary<int, string> {
			{TARGET_ME, "skill_dialog_target_me"},
			{TARGET_ALLY_UNIT, "skill_dialog_target_ally_unit"},
			{TARGET_ALLY_BUILDING, "skill_dialog_target_ally_building"},
			{TARGET_ENEMY_BUILDINS, "skill_dialog_target_enemy_building"},
			{TARGET_ENEMY_WALL, "skill_dialog_target_enemy_wall"},
			{TARGET_ENEMY_TURRET, "skill_dialog_target_enemy_turret"},
			{TARGET_ENEMY_RESOURCE, "skill_dialog_target_enemy_resourse"},
			{TARGET_ENEMY_UNITS, "skill_dialog_target_enemy_unit"},
			{TARGET_ENEMY_TRAPS, "skill_dialog_target_enemy_traps"}
		};

		foreach(KeyValuePair<int, string> target in targets) {
			if ((mask & target.Key) != 0) {
				// The self label is shown only when the mask is exactly TARGET_ME, so mask 3 lists
				// just the ally unit.
				if (target.Key != TARGET_ME || mask == TARGET_ME) {
					string str = LanguageManager.get_key(target.Value);
					// Targets also set in primary_target get the multiplier appended, e.g.
					// "(x1.5)" for 1.5.
					if ((primary_target & target.Key) != 0) {
						str += "(x" + primary_mltiplier + ")";
					}
					target_lst.Add(str);
				}
			}
		}

		return target_lst.ToArray();
	}

	/// <summary>
	/// A mask of -1 covers all layers; colliders without an ObjectBase component are dropped.
	/// </summary>
	static public ObjectBase[] objects_in_radius_physics_mask(Vector3 center, float radius, int mask = -1) {
		Collider[] colliders = Physics.OverlapSphere(center, radius, mask);
		List<ObjectBase> in_radius = new List<ObjectBase>();

		foreach (Collider collider in colliders) {
			ObjectBase obj = collider.GetComponent<ObjectBase>();
			if (obj != null) {
				in_radius.Add(obj);
			}
		}
		return in_radius.ToArray();
	}

	/// <summary>
	/// Yields at most one object, the one with the most hit points in the sphere.
	/// </summary>
	static public IEnumerable objects_in_radius_with_higher_hp(Vector3 center, float radius, int mask = -1) {
		Collider[] colliders = Physics.OverlapSphere(center,radius,mask);
		ObjectBase obj = get_highest_hp(colliders);
		if(obj != null) {
			yield return obj;
		}
	}

	/// <summary>
	/// The first collider with an object seeds the maximum, and only a strictly higher value replaces
	/// it, so on a tie the earlier collider wins. Colliders without an object are skipped; none gives null.
	/// </summary>
	public static ObjectBase get_highest_hp(Collider[] colliders) {
		float maxhp = 0;
		ObjectBase ret_value = null;
		if(colliders.Length > 0) {
			ret_value = colliders[0].GetComponent<ObjectBase>();
			maxhp = ret_value != null ? ret_value.attributes.hitpoints : 0;
		}
		foreach(Collider c in colliders) {
			ObjectBase o = c.GetComponent<ObjectBase>();
			if(o != null && (ret_value == null || o.attributes.hitpoints > maxhp)) {
				ret_value = o;
				maxhp = o.attributes.hitpoints;
			}
		}
		return ret_value;
	}

	static public IEnumerable<ObjectBase> objects_in_radius_target_mask(ObjectBase seacher, float radius, int target_mask = -1) {
		// An exact TARGET_ME yields the searcher alone without a physics query; any other mask
		// searches around its position for its player.
		if (target_mask == TARGET_ME) {
			yield return seacher;
		}else {
			foreach (ObjectBase target in objects_in_radius_target_mask(seacher.player, seacher.object_transform.position, radius, target_mask)) {
				yield return target;
			}
		}
	}

	static public IEnumerable<ObjectBase> objects_in_radius_target_mask(int player, Vector3 center, float radius, int target_mask = -1) {
		Collider[] colliders = Physics.OverlapSphere(center, radius, get_physics_mask(player, target_mask));
		List<ObjectBase> in_radius = new List<ObjectBase>();

		foreach (Collider collider in colliders) {
			ObjectBase obj = collider.GetComponent<ObjectBase>();
			// Walls are appended and everything else is inserted at the front, so non-wall targets
			// come first, in reverse hit order, and walls come last.
			if (obj != null && (obj.object_mask(player) & target_mask) > 0) {
				if ((obj.object_mask(player) & (TARGET_ENEMY_WALL)) > 0) {
					in_radius.Add(obj);
				}else {
					in_radius.Insert(0, obj);
				}
			}
		}
		return in_radius;
	}

	static public int get_physics_mask(int player, int target_mask) {
		int ret_mask = 0;
		if ((target_mask & (TARGET_ME | TARGET_ALLY)) > 0) {
			// The & 31 keeps the shift within an int's 32 bits; self and ally bits both map to the
			// player's own layer.
			ret_mask += (1 << (Config.PLAYER_LAYERS[player] & 31));
		}
		if ((target_mask & TARGET_ENEMY) > 0) {
			// The opposing layer comes from index 1 - player, so players are treated as 0 and 1;
			// player 0 with TARGET_ENEMY_UNITS gives only the bit for PLAYER_LAYERS[1].
			ret_mask += (1 << (Config.PLAYER_LAYERS[1 - player] & 31));
		}
		return ret_mask;
	}

}
