/*
 * Homing projectile that, on each fixed step, turns toward its target and moves forward. It hits,
 * applies on_goal and destroys itself once it is close enough.
 */
using UnityEngine;

public class RocketVoleyProjectile : SkillProjectile
{
	protected override void FixedUpdate ()
	{
		if(_target != null)
		{
			Vector3 direction = _target.model_center - cachedTransform.position;
			float dist = this._speed * Time.deltaTime;
			// Example: speed 10 and step 0.02 give dist 0.2. With length 1, (1.2)² + 16 = 17.44,
			// so it hits within about 4.18 units.
			float goal_dist = _length+dist;
			goal_dist *= goal_dist;
			goal_dist += 16;
			
			if(direction.sqrMagnitude <= goal_dist)
			{
				on_goal();
				Destroy(this.gameObject);
			}
			else
			{
				transform.rotation = Quaternion.Slerp(cachedTransform.rotation, Quaternion.LookRotation(direction), Time.fixedDeltaTime * 5);
				cachedTransform.Translate(Vector3.forward*dist, Space.Self);
			}
		}
		else
		{
			// A lost target destroys the projectile without on_goal.
			Destroy(this.gameObject);
		}
	}
}
