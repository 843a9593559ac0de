/*
 * Moves a projectile in a lobbed arc toward a target object, or toward its last known position
 * once the object is gone. Horizontal travel is at constant speed, and each physics step sets the
 * height from a sine over the expected flight time. Start caches the launch point and the inverse
 * speed, and FixedUpdate relies on both. On arrival the projectile calls on_goal and destroys its
 * effect.
 */
using UnityEngine;

public class GrenadeProjectile : SkillProjectile {

	private Vector3 plane_XZ;
	private Vector3 startPosition;
	
	private float height = 5;
	private float _distance_to_target;
	private float inverse_speed;
	private float time_pass;
	
	public GrenadeProjectile() {
	}
	
	public void Start () {
		plane_XZ = cachedTransform.position;
		startPosition = cachedTransform.position;
		inverse_speed = 1 / _speed;
		time_pass = 0;
	}
	
	protected override void FixedUpdate()
	{		
		if(_target != null)
		{
			_last_target_position = _target.model_center;
		} 
		
		// Height is reset to the arc baseline of 2 before the heading is taken, so the heading and
		// the arrival test start from baseline height rather than from the current arc height.
		plane_XZ.y = 2;
		Vector3 heading = _last_target_position - plane_XZ;
		// Distance is taken from the launch point, so the expected flight time covers the whole
		// path even while the target moves.
		_distance_to_target = (_last_target_position - startPosition).magnitude;
		
		// Expected flight time: 20 units at speed 10 gives 2 seconds.
		float _average_time = _distance_to_target * inverse_speed;
		
		float DistanceToMove = _speed * Time.deltaTime;
		time_pass += Time.deltaTime;
				
		// Arrival when within about 2.24 units, the square root of 5.
		if (heading.sqrMagnitude <= 5f)
		{			
			on_goal();
			effect.destroy();
			
			return;
		}
		
		cachedTransform.Translate(heading.normalized * DistanceToMove, Space.World);
		
		plane_XZ.x = cachedTransform.position.x;
		plane_XZ.z = cachedTransform.position.z;
					
		// f runs from 0 to 1 over the expected time and InverseLerp clamps it. With a 2 s flight
		// the grenade peaks at 2 + 5 = 7 after 1 s, and it stays at height 2 once that time is
		// exceeded.
		float f = Mathf.InverseLerp(0, _average_time, time_pass);
		plane_XZ.y = 2 + height * Mathf.Sin( Mathf.Lerp(0, Mathf.PI, f));
		cachedTransform.position = plane_XZ;
	}
}
