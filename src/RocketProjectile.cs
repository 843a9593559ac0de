/*
 * Steers a projectile toward a target object or a fixed position, turning gradually and moving
 * forward each physics step. Its effect is destroyed on arrival or when no target position is set.
 */
using UnityEngine;

public class RocketProjectile : ProjectileBase {

	public RocketProjectile() {
	}
	
	public override void Start() {}	
	
	protected override void FixedUpdate()
	{		
		if(_target != null)
		{
			_last_target_position = _target.model_center;
		} 
		
		// Vector3.zero counts as no target, and the effect is destroyed at once.
		if (_last_target_position != Vector3.zero) {
			Vector3 heading = _last_target_position - cachedTransform.position;
			float DistanceToMove = _speed * Time.deltaTime;
			
			// The squared arrival radius covers the projectile length, one step and 2 more units.
			// Length 0, speed 20 and a 0.02 s step give 0.4² + 4 = 4.16, about 2.04 units.
			float reached_range = (_length + DistanceToMove) * (_length + DistanceToMove) + 2 * 2;
			
			if (heading.sqrMagnitude <= reached_range)
			{			
				on_goal();
				effect.destroy();
				return;
			}
			
			// Rotation eases toward the heading at a rate of 5 scaled by the fixed step. The
			// projectile then moves along its own forward axis.
			cachedTransform.rotation = Quaternion.Slerp(cachedTransform.rotation, Quaternion.LookRotation(heading), Time.fixedDeltaTime * 5);
			cachedTransform.Translate(Vector3.forward * DistanceToMove, Space.Self);
		} else {
			effect.destroy();
		}
	}
}
