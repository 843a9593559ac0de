/*
 * Keeps upgrade records by upgrade id in three tables: the user's own upgrades, upgrades of a
 * second player (chosen with player == 1), and a dev table used instead of both when Config.mode
 * is DEV. Load methods fill the tables from lists of hashtables, and level lookups turn a stored
 * upgrade level into a unit level by adding one. Skill methods read a unit class's "_skills"
 * table, which maps skill names to the unit level that opens them, and compare those levels with
 * get_unit_level. add_upgrade edits a raw data hashtable rather than these tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class UpgradesManager
{
	private static Hashtable _id_to_upgrade;
	private static Hashtable _id_to_current_upgrade;
	private static Hashtable dev_upgrades;
	static UpgradesManager()
	{
		UpgradesManager.dev_upgrades = new Hashtable();
		UpgradesManager._id_to_upgrade = new Hashtable();
		UpgradesManager._id_to_current_upgrade = new Hashtable();
	}
	/// <summary>
	/// dev_upgrades is left untouched, so dev overrides survive a reset.
	/// </summary>
	public static void reset()
	{
		UpgradesManager._id_to_upgrade.Clear();
		UpgradesManager._id_to_current_upgrade.Clear();
	}
	/// <summary>
	/// Merges rather than replaces: an id already present keeps its UserUpgrade object, which is
	/// updated in place, and ids absent from the input stay in the table.
	/// </summary>
	public static void load_upgrades(ArrayList upgrades)
	{
		for (int i = 0; i < upgrades.Count; i++)
		{
			Hashtable hashtable = upgrades[i] as Hashtable;
			int num = int.Parse(hashtable["upgrade_id"].ToString());
			UserUpgrade userUpgrade = null;
			if (UpgradesManager._id_to_upgrade.ContainsKey(num))
			{
				userUpgrade = (UpgradesManager._id_to_upgrade[num] as UserUpgrade);
			}
            else
			{
				userUpgrade = new UserUpgrade(num);
				UpgradesManager._id_to_upgrade[num] = userUpgrade;
			}
			userUpgrade.from_json_data(hashtable);
		}
	}
	/// <summary>
	/// Raises one upgrade level inside data["upgrades"]. An entry with the id is incremented in
	/// place; otherwise a new entry starts from the cached upgrade's JSON, or from level 0 and
	/// skill_index 0, is incremented and then appended, so a fresh id ends at level 1. Returns true
	/// on every path that completes.
	/// </summary>
	public static bool add_upgrade(Hashtable data, int upgrade_id)
	{
		ArrayList arrayList = data["upgrades"] as ArrayList;
		bool flag = false;
		Hashtable hashtable = null;
		for (int i = 0; i < arrayList.Count; i++)
		{
			Hashtable hashtable2 = arrayList[i] as Hashtable;
			if (int.Parse(hashtable2["upgrade_id"].ToString()) == upgrade_id)
			{
				hashtable = hashtable2;
				flag = true;
				break;
			}
		}
		if (!flag && UpgradesManager._id_to_upgrade.ContainsKey(upgrade_id))
		{
			hashtable = (UpgradesManager._id_to_upgrade[upgrade_id] as UserUpgrade).to_json_data();
		}
		else if (!flag)
		{
			hashtable = new Hashtable();
			hashtable["upgrade_id"] = upgrade_id;
			hashtable["level"] = 0;
			hashtable["skill_index"] = 0;
		}
		hashtable["level"] = (int)hashtable["level"] + 1;
		if (!flag)
		{
			(arrayList as IList).Add(hashtable);
		}
		return true;
	}
	/// <summary>
	/// Uses only the user's own levels (player 0) and checks every unit class of the user's race,
	/// stopping at the first open skill.
	/// </summary>
	public static bool has_any_skill()
	{
		foreach (Baseclass current in ObjectsList.get_units_by_race(Config.app_user.race))
		{
			Hashtable param = current.get_param<Hashtable>("_skills");
			foreach (DictionaryEntry dictionaryEntry in param)
			{
				int num = int.Parse(dictionaryEntry.Value.ToString());
				if (num <= UpgradesManager.get_unit_level(current, 0))
				{
					return true;
				}
			}
		}
		return false;
	}
	public static bool unit_has_any_skill(UserItem unit)
	{
		if (unit == null)
		{
			return false;
		}
		if (!unit.baseclass.contains("_skills"))
		{
			return false;
		}
		Hashtable param = unit.baseclass.get_param<Hashtable>("_skills");
		foreach (DictionaryEntry dictionaryEntry in param)
		{
			int num = int.Parse(dictionaryEntry.Value.ToString());
			if (num <= UpgradesManager.get_unit_level(unit.baseclass, 0))
			{
				return true;
			}
		}
		return false;
	}
	public static int get_unit_opened_skills_number(Baseclass baseclass)
	{
		int num = 0;
		if (!baseclass.contains("_skills"))
		{
			return 0;
		}
		Hashtable param = baseclass.get_param<Hashtable>("_skills");
		int unit_level = UpgradesManager.get_unit_level(baseclass, 0);
		foreach (DictionaryEntry dictionaryEntry in param)
		{
			int num2 = int.Parse(dictionaryEntry.Value.ToString());
			if (num2 <= unit_level)
			{
				num++;
			}
		}
		return num;
	}
	/// <summary>
	/// Orders the unit's skills by opening level and returns a new instance of the one at the
	/// stored skill_index, e.g. skills A opening at 1 and B at 5 with index 1 give B. Skills
	/// sharing an opening level collapse to the last one enumerated. Null comes back when the unit
	/// is null, has no "_skills", has no open skill yet, or the index lies past the list.
	/// </summary>
	public static SkillBase get_selected_skill(UserItem unit)
	{
		if (unit != null)
		{
			if (unit.baseclass.contains("_skills"))
			{
				Hashtable param = unit.baseclass.get_param<Hashtable>("_skills");
				SortedDictionary<int, string> sortedDictionary = new SortedDictionary<int, string>();
				foreach (DictionaryEntry dictionaryEntry in param)
				{
					sortedDictionary[(int)dictionaryEntry.Value] = dictionaryEntry.Key.ToString();
				}
				int skill_index = UpgradesManager.get_selected_skill_index(unit.baseclass.upgrade_id, 0);
				if (UpgradesManager.unit_has_any_skill(unit))
				{
					int num = 0;
					foreach (KeyValuePair<int, string> current in sortedDictionary)
					{
						if (num == skill_index)
						{
							return DataListBase<SkillsList, Baseclass>.get_by_name(current.Value).get_new_class_instance() as SkillBase;
						}
						num++;
					}
				}
			}
		}
		return null;
	}
	/// <summary>
	/// player 1 reads the second player's table; any other value reads the user's own table.
	/// Unknown ids return null.
	/// </summary>
	public static UserUpgrade get_upgrade(int upgrade_id, int player = 0)
	{
		if (player == 1)
		{
			if (!UpgradesManager._id_to_current_upgrade.ContainsKey(upgrade_id))
			{
				return null;
			}
			return UpgradesManager._id_to_current_upgrade[upgrade_id] as UserUpgrade;
		}
        else
		{
			if (!UpgradesManager._id_to_upgrade.ContainsKey(upgrade_id))
			{
				return null;
			}
			return UpgradesManager._id_to_upgrade[upgrade_id] as UserUpgrade;
		}
	}
	/// <summary>
	/// Stored levels are zero-based: a stored level of 2 yields unit level 3, and a class with no
	/// record is level 1. In DEV mode the dev table decides and player is ignored.
	/// </summary>
	public static int get_unit_level(Baseclass bc, int player = 0)
	{
		if (Config.mode == MODE.DEV)
		{
			return UpgradesManager.get_level_dev(bc.upgrade_id);
		}
		UserUpgrade upgrade = UpgradesManager.get_upgrade(bc.upgrade_id, player);
		if (upgrade == null)
		{
			return 1;
		}
		return (int)upgrade.level + 1;
	}
	/// <summary>
	/// Unlike load_upgrades, this replaces the whole table, so ids missing from the input are
	/// dropped and fresh objects are built.
	/// </summary>
	public static void load_current_upgrades(ArrayList upgrades)
	{
		UpgradesManager._id_to_current_upgrade = new Hashtable();
		for (int i = 0; i < upgrades.Count; i++)
		{
			Hashtable hashtable = upgrades[i] as Hashtable;
			int num = int.Parse(hashtable["upgrade_id"].ToString());
			UserUpgrade userUpgrade = new UserUpgrade(num);
			UpgradesManager._id_to_current_upgrade[num] = userUpgrade;
			userUpgrade.from_json_data(hashtable);
		}
	}
	public static bool is_max_upgrade_level(int upgrade_id, int player = 0)
	{
		UserUpgrade upgrade = UpgradesManager.get_upgrade(upgrade_id, player);
		// Compares the stored zero-based level with the class's max_level; an id with no record is
		// never reported as maxed.
		return upgrade != null && upgrade.level >= upgrade.baseclass.max_level;
	}
	public static int get_selected_skill_index(int upgrade_id, int player = 0)
	{
		UserUpgrade upgrade = UpgradesManager.get_upgrade(upgrade_id, player);
		if (upgrade == null)
		{
			return 0;
		}
		return upgrade.skill_index;
	}
	/// <summary>
	/// Replaces any earlier dev record for the id; only level is set on the new record.
	/// </summary>
	public static void add_upgrade_dev(int upgrade_id, int level)
	{
		UserUpgrade userUpgrade = new UserUpgrade(upgrade_id);
		userUpgrade.level = level;
		UpgradesManager.dev_upgrades[upgrade_id] = userUpgrade;
	}
	public static void remove_upgrade_dev(int upgrade_id)
	{
		if (UpgradesManager.dev_upgrades.Contains(upgrade_id))
		{
			UpgradesManager.dev_upgrades.Remove(upgrade_id);
		}
	}
	public static Hashtable get_current_dev_upgrades()
	{
		return UpgradesManager.dev_upgrades;
	}
	/// <summary>
	/// Same +1 mapping as get_unit_level, defaulting to level 1 when no dev record exists.
	/// </summary>
	private static int get_level_dev(int upgrade_id)
	{
		if (UpgradesManager.dev_upgrades.Contains(upgrade_id))
		{
			return (int)(UpgradesManager.dev_upgrades[upgrade_id] as UserUpgrade).level + 1;
		}
		return 1;
	}
}
