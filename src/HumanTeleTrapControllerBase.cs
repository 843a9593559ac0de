/*
 * A teleport trap that removes units from the field until a total size capacity is used up,
 * largest first. Each removal spawns an undeploy effect and records a teleport replay event.
 * play_event redraws the effect at the recorded position during replays.
 */
using System.Collections.Generic;
using UnityEngine;

public class HumanTeleTrapControllerBase : TrapControllerBase 
{
	public override float attack_delay 
	{
		get { return 0.2f; }
	}

	protected override void LookupTargetsAndFire(int mask)
	{
		
		// The total size budget comes from the class's _units_affected_sum_cap.
		int remainCapacity =  base_class.get_param<int>("_units_affected_sum_cap");
		
		List<ObjectBase> squad = new List<ObjectBase>();
		
		foreach(ObjectBase obj in ObjectsInRadiusManager.objects_in_radius_physics_mask(object_transform.position,attributes.attack_aoe.value,mask))
		{
			// Objects larger than the whole budget are never considered.
			if(obj.base_class.size <= remainCapacity)
			{
				squad.Add(obj);
			}
		}
		// Sorts by size in descending order.
		squad.Sort(delegate (ObjectBase obj1, ObjectBase obj2) {
			return obj2.base_class.size - obj1.base_class.size;
		});
		
		for(int i = 0; i < squad.Count; i++)
		{
			remainCapacity -= squad[i].base_class.size;
			// Example: budget 10 with sizes 6, 5 and 3. Taking 6 leaves 4. Subtracting 5 gives -1,
			// so the loop stops and the size-3 unit is never tried.
			if(remainCapacity >= 0)
			{
				AutoDestroyEffect ef = (AutoDestroyEffect)MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Misc/undeploy_effect",2);		
				ef.cachedTransform.position = squad[i].object_transform.position;
				
				// The position is recorded before removal, so replays can draw the effect where
				// the unit stood.
				records_event(new ReplayEvent(ReplayEvent.TYPE_TELEPORT,squad[i].object_transform.position));
				
				((squad[i]) as UnitBase).RemoveFromField();
			}else 
			{
				break;
			}
		}
	}

	protected override void PlaceEffectAt(Vector3 position)
	{
		AutoDestroyEffect ef = (AutoDestroyEffect)MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Misc/TrapAndTeleEffects/lavushkaImplosion",3);		
		ef.cachedTransform.position = position;
		MonoSingleton<SoundManager>.Instance.play("antigravi");
	}

	public override void play_event(ReplayEvent ev)
	{
		switch(ev.type)
		{
			case ReplayEvent.TYPE_TELEPORT:
			{
				// Replays draw only the effect; no unit is removed here.
				AutoDestroyEffect ef = (AutoDestroyEffect)MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Misc/undeploy_effect",2);		
				ef.cachedTransform.position = ev.value_v;
				break;
			}
			default: 
				base.play_event(ev);
				break;
		}
	}

}
