using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Limits that depend on the HQ level: the HQ class's _limitations table maps a building tag to the
/// number allowed. A tag missing from the table has no limit.
/// </summary>
public class LimitationManager
{
	public static HeadquarterBase hq;

	public static int current_hg_level
	{
		get { return hq != null ? hq.level : (int)Config.app_user.hq_level; }
	}

	private static Baseclass hq_baseclass(int level)
	{
		if (hq != null && hq.level == level) return hq.base_class;
		foreach (KeyValuePair<int, Baseclass> pair in DataListBase<ObjectsList, Baseclass>.id_to_baseclass)
		{
			Baseclass bc = pair.Value;
			if (bc.race == Config.app_user.race && bc.tag == "hg" && bc.level == level) return bc;
		}
		return null;
	}

	private static int limit_at(int level, string tag)
	{
		Baseclass bc = hq_baseclass(level);
		Hashtable limits = bc == null ? null : bc.get_param<Hashtable>("_limitations");
		if (limits == null) return 0;
		return limits.ContainsKey(tag) ? int.Parse(limits[tag].ToString()) : int.MaxValue;
	}

	public static int get_limit(string tag)
	{
		return limit_at(current_hg_level, tag);
	}

	/// <summary>
	/// The best class with this tag the current HQ level allows.
	/// </summary>
	private static Baseclass best_allowed(string tag)
	{
		Baseclass best = null;
		foreach (KeyValuePair<int, Baseclass> pair in DataListBase<ObjectsList, Baseclass>.id_to_baseclass)
		{
			Baseclass bc = pair.Value;
			if (bc.tag == tag && bc.race == Config.app_user.race && bc.require_hg_level <= current_hg_level
				&& (best == null || bc.level > best.level)) best = bc;
		}
		return best;
	}

	/// <summary>
	/// Unit capacity of the most camps, each at the best level, the current HQ allows.
	/// </summary>
	public static int get_max_capacity()
	{
		Baseclass camp = best_allowed("camp");
		return camp == null ? 0 : camps_allowed() * camp.capacity;
	}

	public static int get_max_protectors_capacity()
	{
		Baseclass camp = best_allowed("camp");
		return camp == null ? 0 : camps_allowed() * camp.get_param<int>("_protectors_capacity");
	}

	// Without a camp limit, the camps there are.
	private static int camps_allowed()
	{
		int n = get_limit("camp");
		return n == int.MaxValue ? FieldCacheManager.count(FieldCacheManager.TAG_CACHE, "camp") : n;
	}

	/// <summary>
	/// Buildings of a shop department whose limit grew at this HQ level and that are not all built.
	/// </summary>
	public static int get_new_content_by_department(string race, string department)
	{
		Dictionary<string, List<Baseclass>> deps;
		List<Baseclass> content;
		if (!ObjectsList.departments.TryGetValue(race, out deps) || !deps.TryGetValue(department, out content)) return 0;
		int level = current_hg_level;
		List<string> tags = new List<string>();
		int count = 0;
		foreach (Baseclass bc in content)
		{
			string tag = bc.tag;
			if (string.IsNullOrEmpty(tag) || tags.Contains(tag)) continue;
			tags.Add(tag);
			int limit = limit_at(level, tag);
			if (limit == int.MaxValue || limit <= limit_at(level - 1, tag)) continue;
			if (FieldCacheManager.count(FieldCacheManager.TAG_CACHE, tag) < limit) count++;
		}
		return count;
	}

	public static void update_shop_avaliable_content()
	{
		if (!Config.is_player_user()) return;
		string race = Config.app_user.race;
		int count = get_new_content_by_department(race, "resource") + get_new_content_by_department(race, "army")
			+ get_new_content_by_department(race, "defence") + get_new_content_by_department("common", "decor");
		Config.gui_manager.shop_panel.setup_new_count(count);
	}
}
