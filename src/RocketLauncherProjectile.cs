/*
 * A rocket that deals area damage where it lands. Setting its target or its target position aims
 * it at that point with a random offset. FixedUpdate then steers it toward the point, turning
 * harder as it closes in. On arrival it damages everything in the radius, hides the rocket and
 * stops its particles, then deactivates the object after hide_delay. The aim point is taken once
 * at capture and is not refreshed in flight.
 */
using UnityEngine;

public class RocketLauncherProjectile : ProjectileBase
{

		/// <summary>
		/// Rocket trace and flares.
		/// </summary>
		public ParticleSystem trace, flares;

		/// <summary>
		/// The rocket.
		/// </summary>
		public GameObject rocket;
		private bool is_disabled;
		public float hide_delay = 0.5f;

		public override void Start ()
		{
				hit_effect = "Prefubs/Misc/rocket_launcher_target_hit";
				hit_effect_timer = 0.4f;
				// Start reads _priorities from the attacker's class, so the attacker must be set
				// before the object starts. Only the first entry is used, in on_goal.
				priorities = _attacker.base_class.get_param<int[]> ("_priorities");
		}

		private int[] priorities;

		/// <summary>
		/// Sets the target position.
		/// </summary>
		/// <param name='pos'>
		/// Position.
		/// </param>
		public override void set_target_position (Vector3 pos)
		{
				_last_target_position = pos;
				// capture_target replaces pos with the target's own position whenever a target is
				// set.
				capture_target ();
				
		}

		/// <summary>
		/// Capture the target.
		/// </summary>
		private void capture_target ()
		{
				trace.Play ();
				flares.Play ();
				rocket.SetActive (true);
		
				is_disabled = false;

				Vector3 lo = Vector3.zero;
				if (_target != null) {
						_last_target_position = _target.object_transform.position;
				}

				lo = Quaternion.LookRotation (_last_target_position - cachedTransform.position).eulerAngles;
				lo.x += -20;
				// Random.Range with ints excludes the upper bound, so the yaw offset is -20, -10,
				// 0, 10 or 20 degrees. The pitch is also raised by 20 degrees.
				lo.y += -20 + 10 * Random.Range (0, 5);

				cachedTransform.rotation = Quaternion.Euler (lo);

		}

        /// <summary>
        /// Gets or sets the target.
        /// </summary>
        /// <value>
        /// The target.
        /// </value>
        public override ObjectBase target {
                set {
                        base.target = value;

                        capture_target ();
                }
        }

        /// <summary>
        /// Every Fixed Update
        /// </summary>
        protected override void FixedUpdate ()
        {
                if (is_disabled)
                        return;

                Vector3 lookPos = _last_target_position - cachedTransform.position;

                float distanceCanMove = _speed * Time.deltaTime;
                float thisShotLengthSquare = (_length + distanceCanMove) * (_length + distanceCanMove);
						
						
                if (lookPos.sqrMagnitude <= thisShotLengthSquare) {
								
                        on_goal ();
                        rocket.SetActive (false);
                        flares.Stop ();
                        trace.Stop ();
                        is_disabled = true;

                        Invoke ("Hide", hide_delay);
						

                        return;


                }

                // The turn blend grows near the point. With _length 0, speed 25 and a 0.02 step,
                // the step is 0.5 and its square 0.25. At 5 units that gives 0.06 + 0.03 = 0.09,
                // and at 1 unit 0.06 + 0.75 = 0.81.
                cachedTransform.rotation = Quaternion.Lerp (cachedTransform.rotation, Quaternion.LookRotation (lookPos), Time.fixedDeltaTime * 3f + 3f * thisShotLengthSquare / lookPos.sqrMagnitude);


                this.cachedTransform.Translate (Vector3.forward * distanceCanMove, Space.Self);
        }

        

        protected override void on_goal ()
        {
                HitInfo hinfo = HitInfo.create (_attacker, _damage, DamageType.NORMAL, HitType.AOE, this);
                foreach (ObjectBase obj in ObjectsInRadiusManager.objects_in_radius_physics_mask(_last_target_position, _aoe,target_mask)) {
                        // Objects whose priority tag equals the attacker's first priority take
                        // damage scaled by the attacker's primary multiplier, and all others take
                        // plain damage. The one HitInfo is reused, with its damage rewritten for
                        // each object.
                        float multiplier = priorities [0] != obj.priority_tag ? 1 : _attacker.attributes.primary_damage_multiplier;
						hinfo.damage = multiplier*_damage;
                        obj.hit (hinfo);
                }
                        
                AutoDestroyEffect effect = MonoSingleton<EffectsManager>.Instance.spawn_effect ("Prefubs/Misc/Particles/medium_explosion", 5f);
                effect.cachedTransform.position = _last_target_position;


                MonoSingleton<SoundManager>.Instance.play ("small_explosion", _last_target_position);
		}

		/// <summary>
		/// Hide for particles to finish.
		/// </summary>
		protected void Hide ()
		{
				gameObject.SetActive (false);
		}
}
