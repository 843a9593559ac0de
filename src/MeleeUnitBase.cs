/*
 * Melee units turn toward a target on the horizontal plane, moving part of the way on each call. A
 * zero horizontal offset leaves the rotation unchanged.
 */
using UnityEngine;

public class MeleeUnitBase : UnitBase 
{
	public override void look_at(ObjectBase target)
	{
		Vector3 dir = (target.object_transform.position - object_transform.position);
		dir.y = 0;
		
		if(dir == Vector3.zero) 
			return;
		
		Quaternion tr = Quaternion.LookRotation(dir);

		// The Slerp fraction is fixedDeltaTime × 5. Example: a step of 0.02 covers 10 percent of
		// the remaining turn per call.
		object_transform.rotation = Quaternion.Slerp(object_transform.rotation,tr,Time.fixedDeltaTime*5 );

	}
}
