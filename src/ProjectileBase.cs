using UnityEngine;

/// <summary>
/// Projectile base class.
/// </summary>
public class ProjectileBase:CachedBehaviour {
        protected AutoDestroyEffect _effect;
        protected ObjectBase _target;
        protected ObjectBase _attacker;
    	protected Vector3 _last_target_position;

        private bool _disable_look_at;

        protected float _damage;
        protected float _length;

        protected float _aoe;

        /// <summary>
        /// Gets  or sets the target.
        /// </summary>
        /// <value>
        /// Target.
        /// </value>
        public virtual ObjectBase target {
                set {
                        _target = value;

                        if (_target) {
                                // Layer masks for AOE searches are built from the target's player
                                // layer, so only that side can be hit.
                                target_mask = 1<<Config.PLAYER_LAYERS[_target.player];
                        }
                }
        }

        public virtual void set_target_position(Vector3 pos) {
                _last_target_position = pos;
        }

        /// <summary>
        /// Gets or sets the attacker.
        /// </summary>
        /// <value>
        /// Attacker.
        /// </value>
        public ObjectBase attacker {
                set {
                        _attacker = value;
                }
        }

        /// <summary>
        /// Gets or sets the effect.
        /// </summary>
        /// <value>
        /// The effect.
        /// </value>
        public AutoDestroyEffect effect {
                set {
                        _effect = value;
                }
                get {
                        return _effect;
                }
        }

        /// <summary>
        /// Gets or sets the damage.
        /// </summary>
        /// <value>
        /// Damage.
        /// </value>
        public float damage {
                set {
                        _damage = value;
                }
        }

        public float aoe {
                set {
                        _aoe = value;
                }
        }

        protected float _speed = 25;

        /// <summary>
        /// Gets or sets the speed.
        /// </summary>
        /// <value>
        /// Speed.
        /// </value>
        public float speed {
                get {
                        return _speed;
                }
                set {
                        _speed = value;
                }
        }

        /// <summary>
        /// Gets or sets the length.
        /// </summary>
        /// <value>
        /// The length.
        /// </value>
        public float length {
                set {
                        _length = value;
                }
        }

		/// <summary>
		/// Facing is set once at start; a null target leaves the spawn rotation.
		/// </summary>
		public virtual void Start() {
			if (_target) {
				cachedTransform.LookAt(_target.model_center);
			}
		}

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ProjectileBase"/> is to rotate.
        /// </summary>
        /// <value>
        /// <c>true</c> if to rotate; otherwise, <c>false</c>.
        /// </value>
        public bool disable_look_at {
                set {
                        _disable_look_at = value;
                }
        }

	/// <summary>
	/// Every Fixed Update
	/// </summary>
	protected virtual void FixedUpdate() {
		if (_target != null) 
			_last_target_position = _target.model_center;

		Vector3 lookPos = _last_target_position - cachedTransform.position;
		
		float distanceCanMove = _speed * Time.deltaTime;
		// Length plus one step of motion, squared. With length 1 and a step of 0.5 the hit radius
		// squared is 2.25.
		float thisShotLengthSquare = (_length + distanceCanMove) * (_length + distanceCanMove);


		if (lookPos.sqrMagnitude <= thisShotLengthSquare) {
			// Destroy runs first yet on_goal still works this frame, since Unity destroys objects
			// at the end of the frame.
			destroy();
			on_goal();
			return;
		}
		
		this.cachedTransform.Translate(lookPos.normalized * distanceCanMove,Space.World);

		
		if (!_disable_look_at) {
			cachedTransform.LookAt(_last_target_position);
		}

	}

        /// <summary>
        /// Destroy by effect manager.
        /// </summary>
        protected virtual void destroy() {
                if (effect) {
                        effect.destroy();
                }
                else
                        Destroy(base.gameObject);
        }

        public string hit_effect;

		protected int target_mask;

        /// <summary>
        /// Call when projectile reach functor (target or last target point)
        /// </summary>
        protected virtual void on_goal() {

                if (!string.IsNullOrEmpty(hit_effect)) {
                        AutoDestroyEffect effect = MonoSingleton<EffectsManager>.Instance.spawn_effect(hit_effect,hit_effect_timer);
                        effect.cachedTransform.position = cachedTransform.position;
                }

		HitInfo hinfo = HitInfo.create(_attacker,_damage,DamageType.NORMAL,HitType.DIRECT,null);
		hinfo.projectile = this;

                // An aoe of 1 or less means a single-target hit; larger values hit all matching
                // objects in that radius.
                if (_aoe <= 1) {
                        if (_target) {
							// A target tagged primary_target takes damage scaled by
							// primary_multiplier; the default -1 tag and multiplier 1 leave damage
							// unchanged.
							if (_target.priority_tag==primary_target) {
								hinfo.damage = _damage*primary_multiplier;
							}
                            _target.hit(hinfo);
						}
				}
                else {
						hinfo.hit_type = HitType.AOE;
						foreach (ObjectBase obj in ObjectsInRadiusManager.objects_in_radius_physics_mask(_last_target_position, _aoe,target_mask)) {
							if (obj.priority_tag==primary_target) {
								hinfo.damage = _damage*primary_multiplier;
							}
							else  {
								// The shared HitInfo is reused for every object, so damage is
								// reset on each pass.
								hinfo.damage = _damage;
							}
							obj.hit(hinfo);
                        }
                }
        }

		public float hit_effect_timer = .2f;

		public float primary_multiplier = 1;
		public int primary_target = -1;
}
