/*
 * A skill rocket that flies in two phases, both run from FixedUpdate. launch() starts an
 * accelerating climb that lasts one second. The rocket then jumps to 200 units above the last
 * target position and dives at it. On arrival it calls on_goal, spawns a flash, plays a blast
 * sound, shakes the camera and destroys its own game object.
 */
using UnityEngine;
public class NuclearRocketProjectile : SkillProjectile
{
	public ParticleSystem engine;
	private bool _is_up;
	private float _up_time;
	
	public void launch()
	{
		_is_up = true;
		_up_time = 0;
		_speed = 20;
		enabled = true;
		engine.Play();
		MonoSingleton<SoundManager>.Instance.play("skill_nuclear_launch", _last_target_position);
	}
	
	public override void Start ()
	{
		this.cachedTransform.LookAt(Vector3.up);
	}
	
	public void hide_rocket()
	{
		Destroy(this.gameObject);
		
	}
	
	protected override void FixedUpdate()
	{
		if (_target != null)
			_last_target_position = _target.object_transform.position;

		if (_is_up)
		{
			cachedTransform.Translate(Vector3.up*Time.fixedDeltaTime*_speed,Space.World);
			_up_time+=Time.fixedDeltaTime;
			// Speed rises by 100 per second. From 20 at launch it reaches about 120 when the climb
			// ends, and the dive keeps that speed.
			_speed+=100*Time.fixedDeltaTime;
			if (_up_time > 1)
			{
				_is_up = false;
				this.cachedTransform.position = this._last_target_position+Vector3.up*200;
				
				
			}
		}
		else
		{
			
			Vector3 lookPos = _last_target_position - cachedTransform.position;
			float distanceCanMove = _speed * Time.deltaTime;
			float thisShotLengthSquare = (_length + distanceCanMove) * (_length + distanceCanMove);

			if (lookPos.sqrMagnitude <= thisShotLengthSquare)
			{
				on_goal();
				var effect = MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Misc/LightFlash",0.5f);
				effect.cachedTransform.position = _last_target_position;
				
				MonoSingleton<SoundManager>.Instance.play("bhr_atomic_blast", _last_target_position);
				
				Config.field_camera.shake(6.3f,.01f,5);
				
				hide_rocket();
				return;
			}
			
			this.cachedTransform.Translate(lookPos.normalized * distanceCanMove,Space.World);
			// Looks along the rocket-to-target direction, then rolls 180
			// degrees.
			this.cachedTransform.rotation = Quaternion.LookRotation(lookPos)*Quaternion.Euler(0,0,180);
		}
	}
}
