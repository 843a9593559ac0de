/*
 * Sums unit capacity and occupied unit size for the player's base from the field cache. Capacity
 * comes from every cached "camp" object. Occupied size comes from production queues in "barraks"
 * and "factory" objects plus units held in inventory. no_capacity_left compares inventory units
 * plus defence units against camp capacity. A separate static list caches which unit classes can
 * be built, taken from the highest-level barracks and the highest-level factory.
 */
using System.Collections.Generic;
using System.Linq;

public class UnitsCapacityManager
{
	/// <summary>
	/// Filled lazily by get_available_units and refilled only by cache_available_units; every
	/// caller of get_available_units receives this same list instance.
	/// </summary>
	private static List<Baseclass> available_units = new List<Baseclass>();
	public static int get_total_units_capacity()
	{
		int v = 0;
		// A missing cache entry gives a capacity of zero.
		List<ObjectBase> list = FieldCacheManager.get_from_cache(FieldCacheManager.TAG_CACHE, "camp");
		if (list != null)
		{
			foreach (ObjectBase current in list)
			{
				v += current.base_class.capacity;
			}
		}
		return v;
	}
	public static int get_total_units_protectors_capacity()
	{
		int v = 0;
		List<ObjectBase> list = FieldCacheManager.get_from_cache(FieldCacheManager.TAG_CACHE, "camp");
		if (list != null)
		{
			foreach (ObjectBase current in list)
			{
				v += current.base_class.get_param<int>("_protectors_capacity");
			}
		}
		return v;
	}
	public static int get_total_units_size()
	{
		// Counts units still queued in barracks and factories plus units in inventory; objects in
		// these cache lists that are not UnitsFactoryBase add nothing.
		int num = 0;
		List<ObjectBase> list = FieldCacheManager.get_from_cache(FieldCacheManager.TAG_CACHE, "barraks");
		if (list != null)
		{
			foreach (ObjectBase current in list)
			{
				if (current is UnitsFactoryBase)
				{
					num += (current as UnitsFactoryBase).get_total_queue_length();
				}
			}
		}
		List<ObjectBase> list2 = FieldCacheManager.get_from_cache(FieldCacheManager.TAG_CACHE, "factory");
		if (list2 != null)
		{
			foreach (ObjectBase current2 in list2)
			{
				if (current2 is UnitsFactoryBase)
				{
					num += (current2 as UnitsFactoryBase).get_total_queue_length();
				}
			}
		}
		num += UnitsCapacityManager.get_total_inventory_units_size();
		return num;
	}
	public static int get_total_inventory_units_size()
	{
		int num = 0;
		foreach (UserItem current in ItemsManager.all_units())
		{
			// Each inventory stack counts size times count, e.g. a unit of size 3 held 4 times
			// adds 12.
			num += current.baseclass.size * (int)current.count;
		}
		return num;
	}
	public static int get_total_alive_units_size()
	{
		return UnitsCapacityManager.get_total_inventory_units_size();
	}
	public static List<Baseclass> get_available_units()
	{
		// An empty list triggers a rebuild, so if no barracks or factory yields any unit the
		// rebuild runs again on every call.
		if (UnitsCapacityManager.available_units.Count == 0)
		{
			UnitsCapacityManager.cache_available_units();
		}
		return UnitsCapacityManager.available_units;
	}
	public static void cache_available_units()
	{
		UnitsCapacityManager.available_units.Clear();
		List<ObjectBase> list = FieldCacheManager.get_from_cache(FieldCacheManager.TAG_CACHE, "barraks");
		if (list != null && list.Count > 0)
		{
			// Aggregate keeps the building with the highest level; on a tie the later element wins
			// because <= picks arg2. The Count > 0 check matters since Aggregate throws on an
			// empty sequence.
			Baseclass barracks_class = list.Aggregate((ObjectBase arg1, ObjectBase arg2) => (arg1.base_class.level <= arg2.base_class.level) ? arg2 : arg1).base_class;
			string[] array = barracks_class.get_param<string[]>("_units_produce");
			if (array != null)
			{
				string[] array2 = array;
				for (int i = 0; i < array2.Length; i++)
				{
					string name = array2[i];
					UnitsCapacityManager.available_units.Add(ObjectBase.class_baseclass_from_name(name));
				}
			}
		}
		// Factory units are appended after barracks units, and duplicates between the two are
		// kept.
		List<ObjectBase> list2 = FieldCacheManager.get_from_cache(FieldCacheManager.TAG_CACHE, "factory");
		if (list2 != null && list2.Count > 0)
		{
			Baseclass factory_class = list2.Aggregate((ObjectBase arg1, ObjectBase arg2) => (arg1.base_class.level <= arg2.base_class.level) ? arg2 : arg1).base_class;
			string[] array3 = factory_class.get_param<string[]>("_units_produce");
			if (array3 != null)
			{
				string[] array4 = array3;
				for (int j = 0; j < array4.Length; j++)
				{
					string name2 = array4[j];
					UnitsCapacityManager.available_units.Add(ObjectBase.class_baseclass_from_name(name2));
				}
			}
		}
	}
	public static bool no_capacity_left
	{
		get
		{
			// True only when the sum strictly exceeds capacity: with capacity 20, inventory 15 and
			// defence 5 the sum equals 20 and the result is false. Queued units are not counted
			// here.
			return UnitsCapacityManager.get_total_alive_units_size() + DefenceUnitsManager.total_size > UnitsCapacityManager.get_total_units_capacity();
		}
	}
}
