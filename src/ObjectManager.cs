using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks objects by side and by type. One object can be in several lists at once.
/// </summary>
public class ObjectManager {
	public LightList<ObjectBase> defenders;
	public LightList<ObjectBase> attackers;
	public LightList<ObjectBase> buildings;
	public LightList<ObjectBase> naturals;
	public LightList<ObjectBase> units;
	
	private List<LightList<ObjectBase>> _priority_defenders_lists;

	private Dictionary<string, int>[] unitsCount;
	
	public ObjectManager()
	{
		clear();
	}
	
	public void clear()
	{
		defenders	= new LightList<ObjectBase>();
		attackers	= new LightList<ObjectBase>();
		buildings	= new LightList<ObjectBase>();
		naturals	= new LightList<ObjectBase>();
		units		= new LightList<ObjectBase>();
		// One list per priority index. A defender's priority_tag must fall in this range.
		_priority_defenders_lists = new List<LightList<ObjectBase>>(SharedConfig.priorities.Length);
		for(int i=0; i<SharedConfig.priorities.Length; i++)
		{
			_priority_defenders_lists.Add(new LightList<ObjectBase>());
		}

		// Unit counts exist for players 0 and 1 only.
		unitsCount = new Dictionary<string, int>[2];
		unitsCount[0] = new Dictionary<string, int>();
		unitsCount[1] = new Dictionary<string, int>();
	}

	public int get_unit_count(string unitTag, int player)
	{
		if(unitsCount[player].ContainsKey(unitTag))
		{
			return unitsCount[player][unitTag];
		}
		return 0;
	}
	
	public IEnumerable all_units() {
		LightListNode<ObjectBase> curObj= units.First;
		while (curObj != null) {
			yield return curObj.Item;
			curObj	= curObj.Next;
		}
	}
	
	public IEnumerable all() {
		LightListNode<ObjectBase> curObj	= units.First;
		while (curObj != null) {
			yield return curObj.Item;
			curObj	= curObj.Next;
		}
		curObj	= buildings.First;
		while (curObj != null) {
			yield return curObj.Item;
			curObj	= curObj.Next;
		}
	}
    
    // add to common lists and priority lists (defender only)
    public void add(ObjectBase obj) 
	{
        // Temporary objects are never tracked. Natural objects go only into naturals and are not
        // counted.
        if(obj.is_temp_object)
            return;
        if(obj.is_natural)
        {
            naturals.Add(obj);
            return;
        }
		if(obj.side == Config.SIDE_ATTACKER)
		{
            attackers.Add(obj);
		}
		else if(obj.side == Config.SIDE_DEFENDER)
		{
            defenders.Add(obj);
		}
        
        if(obj is UnitBase)
            units.Add(obj);
        
        if(obj is BuildingBase)
            buildings.Add(obj);
		
		if(obj.side == Config.SIDE_DEFENDER)
			add_to_priority_defenders_ist(obj);

		on_added_units(obj);
	}
	
	/// <summary>
	/// Removes only from defenders. The units, buildings and priority lists still hold the object.
	/// </summary>
	public void remove_from_defenders(ObjectBase obj)
	{
		LightListNode<ObjectBase> cur_node = defenders.First;
		
		while(cur_node != null)
		{
			if(cur_node.Item == obj)
			{
				defenders.Remove(cur_node);
				break;
			}
			else
				cur_node = cur_node.Next;
		}
	}

	public void on_removed_units(ObjectBase obj)
	{
		if(!unitsCount[obj.player].ContainsKey(obj.base_class.tag))
			unitsCount[obj.player].Add(obj.base_class.tag, 0);

		// Nothing stops the count going below zero if an object is removed more often than it was
		// added.
		unitsCount[obj.player][obj.base_class.tag]--;
	}

	public void on_added_units(ObjectBase obj)
	{
		if(!unitsCount[obj.player].ContainsKey(obj.base_class.tag))
			unitsCount[obj.player].Add(obj.base_class.tag, 0);

		unitsCount[obj.player][obj.base_class.tag]++;
	}
	
	private void add_to_priority_defenders_ist(ObjectBase obj)
	{
		_priority_defenders_lists[obj.priority_tag].Add(obj);
	}
	
	public ObjectBase get_target_for_medic(ObjectBase seeker)
	{
		if(seeker == null) 
			return null;
		
		LightList<ObjectBase> objects;
		
		if(seeker.side == Config.SIDE_ATTACKER)
		{
			objects		= attackers;
		}
		else
		{
			objects		= defenders;
		}
		
		Vector3 pos				= seeker.object_transform.position;
		ObjectBase seek_wounded	= null;
		ObjectBase seek_healthy	= null;
		float wounded_dist		= float.PositiveInfinity;
		float healthy_dist		= float.PositiveInfinity;
		LightListNode<ObjectBase> obj_node = objects.First;
		while(obj_node != null)
		{
			// Skips non-turret buildings, anything of the seeker's own class (the seeker itself
			// included), and objects in another grid zone.
			if((obj_node.Item.is_building && !obj_node.Item.is_turret) || 
				(seeker.base_class.class_id == obj_node.Item.base_class.class_id) ||
				!Config.field.grid_zones.is_same_zone(seeker.object_transform.position, obj_node.Item.object_transform.position))
			{
				obj_node		= obj_node.Next;
				continue;
			}
			
			float sqr_diff		= (pos - obj_node.Item.object_transform.position).sqrMagnitude;
			if(obj_node.Item.attributes.hitpoints < obj_node.Item.attributes.max_hitpoints.value)
			{
				if(sqr_diff < wounded_dist){
					seek_wounded = obj_node.Item;
					wounded_dist			= sqr_diff;
				}
			}
			else
			{
				if(sqr_diff < healthy_dist){
					seek_healthy = obj_node.Item;
					healthy_dist			= sqr_diff;
				}
			}
			obj_node		= obj_node.Next;
		}
		
		// The nearest wounded target wins over any healthy one, even a closer healthy one.
		return seek_wounded != null ? seek_wounded : seek_healthy;
	}
	
	
	// find target for wallbraker, but dont return damaged target
	// previous target damaged and returned, need to search other target
	public ObjectBase get_target_for_wallbraker(ObjectBase seeker, float sqr_last_dist)
	{
		Vector3 pos				= seeker.object_transform.position;
		ObjectBase search_target	= null;
		float target_dist		= float.PositiveInfinity;
		LightListNode<ObjectBase> obj_node = defenders.First;
		while(obj_node != null)
		{
			if(obj_node.Item.is_wall)
			{
				obj_node		= obj_node.Next;
				continue;
			}
			
			float sqr_diff		= (pos - obj_node.Item.object_transform.position).sqrMagnitude;
			// Targets must be strictly farther than sqr_last_dist, so the previous target and
			// anything nearer are excluded.
			if(sqr_diff < target_dist && sqr_diff > sqr_last_dist)
			{
				search_target	= obj_node.Item;
				target_dist		= sqr_diff;
			}
			obj_node		= obj_node.Next;
		}
		
		return search_target;
	}

	// search target for combat objects
	// searches by priority and distance
	// return null if has not found a target
	// return null and any_target == true, if found a target in shooting range, but can't attack it because there are no highpriority units in attack range
	// - used only in combat for attackers units, never null because attacker should kill defenders only by rules
	public ObjectBase get_target_with_priority(ObjectBase seeker, out bool any_target, float max_sqr_range = float.MaxValue, bool allow_wall = false, bool any_units = false)
	{
		// Stays true when the seeker has no priorities, so callers can tell that case apart from
		// "nothing found".
		any_target						= true;
		if(seeker.priorities == null)
		{
			// building with no priorities or melee - attack everyone, ONLY FOR ATTACKERS
			return null;
		}
		
		Vector3 seeker_position			= seeker.object_transform.position;

		ObjectBase search_target		= null;
		float target_distance			= float.PositiveInfinity;
		bool any_target_in_range		= false;
		// search over all priorites from high to low, starts from seeker priorites
		for(int cur_priority = 0; cur_priority < seeker.priorities.Length; cur_priority++)
		{
			// A priority of -1 searches all defenders instead of one priority list.
			any_target						= seeker.priorities[cur_priority] == -1;
			
			LightListNode<ObjectBase> list_node;
			if(any_target || any_units)
			{
				list_node					= defenders.First;
			}
			else
			{
				list_node					= _priority_defenders_lists[seeker.priorities[cur_priority]].First;
			}

			// since we are looking only for target we will be able to attack - we can't attack blocked tile
			while(list_node != null)
			{
				if(list_node.Item.object_transform)
				{
					// get square distance 
					float l_target_distance = (seeker_position - list_node.Item.object_transform.position).sqrMagnitude;
					// Distances are squared, so max_sqr_range must be squared too; a range of 10
					// means 100.
					if(l_target_distance > max_sqr_range)
					{
						//continue find other target
						list_node					= list_node.Next;
						continue;
					}

					// wall always has more value, if it is in range
					if(list_node.Item.is_wall)
					{
						// Adding 100000 to the squared distance ranks a wall behind any non-wall
						// within about 316 units.
						l_target_distance			+= 100000;
					}
					else
					{
						// Only non-walls mark the range as holding a real target.
						any_target_in_range			= true;
					}
					
					if(l_target_distance < target_distance)
					{
						// target with closer distance found
						search_target		= list_node.Item;
						target_distance		= l_target_distance;
					}
				}
				
				list_node						= list_node.Next;
			}

			// search_target is not reset between priority levels, so a target found at an earlier
			// level can still be returned at a later one.
			if(search_target != null)
			{
				// search complete
				if(allow_wall || any_target_in_range || seeker.priorities[cur_priority] == (int)Config.PRIORITIES.SQUAD)
					return search_target;
			}
		}
		
		// Reached after all levels are tried. A target is returned only if some non-wall was in
		// range.
		if(any_target_in_range)
			return search_target;
							
		return null;
	}
}
