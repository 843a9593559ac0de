/*
 * Drives a turret that draws a beam from its gun to what it aims at, and raises its damage while
 * it keeps firing at one target. on_prefab_loaded builds the beam and hides it. look_at and
 * spawn_bullet stretch and aim the beam, and stop_attack hides it. The damage_multipler setter
 * pushes the multiplier into the damage attributes and the beam's opacity. Hiding the beam is
 * recorded as a replay event, and play_event replays it by calling stop_attack.
 */
using UnityEngine;

public class AnnihilatorTurretBase : GunTurretBase 
{
    private Transform _laser;
    private GameObject _laser_go;
    private Material _laser_mat;
    /// <summary>
    /// Shots counted since the AI's current target last changed; reset to 0 on a change.
    /// </summary>
    private int _attack_cnt;
    /// <summary>
    /// Target the counter belongs to. It is compared with _ai.current_target, not with the target
    /// passed to spawn_bullet.
    /// </summary>
    private ObjectBase _old_target;

    private float _damage_multiplier = 1;

    public AnnihilatorTurretBase() : base() {}


    protected override void init_ai()
    {
        _ai = new AnnihilatorAI(this);
    }

    public override void look_at(ObjectBase target)
	{
		base.look_at(target);
		// Aims the beam at the target's model center after the base turret has turned.
		laser_to(target.model_center);
	}

	private void laser_to(Vector3 target)
	{
		if (_laser)
		{
			_laser.gameObject.SetActive(true);

			const float    angle_factor = 0.058f; //scale factor for the line duering calculation

			float distance_to_target = Vector3.Distance(target, gun.position);

			Vector3 s = _laser.localScale;
			// Beam length grows linearly with distance: a target 100 units from the gun gives a z
			// scale of 5.8.
			s.z = distance_to_target * angle_factor;
			_laser.localScale = s;

			_laser.LookAt(target);
		}
	}

	public override void stop_attack()
	{
		// Only an active beam is hidden and recorded, so calling this while already hidden adds no
		// replay event.
		if (_laser_go && _laser_go.activeSelf)
		{
		    _laser_go.SetActive(false);
			records_event(new ReplayEvent(ReplayEvent.TYPE_CUSTOM, "stop_attack"));
		}
	}


	protected override ProjectileBase spawn_bullet(ObjectBase target, Vector3 fake_target, DamageType dt)
	{
        ProjectileBase bullet = base.spawn_bullet(target, Vector3.zero, dt);

        // With no target the beam points at fake_target, and the counter and multiplier stay as
        // they are.
        if (!target)
        {
            laser_to(fake_target);
            return bullet;
        }
		// buff damge

        if (_old_target == _ai.current_target)
		{
            ++_attack_cnt;
            // The counter is incremented before this check, so after a switch the eighth following
            // shot doubles the multiplier. It steps 1, 2, 4, 8, 16, 32 and stops at 32.
            if ((_attack_cnt % 8 == 0) && (damage_multipler < 32))
            {
                //x2 damage!
                damage_multipler *= 2;
            
                Config.gui_manager.spawn_float_text_world("x" + _damage_multiplier.ToString(),
                    object_transform.position, Color.red, 16);
            }
		}
		else
		{
		    _attack_cnt = 0;
		    damage_multipler = 1;
            _old_target = _ai.current_target;
        }

        return bullet;
	}


	public override void on_prefab_loaded()
	{
		base.on_prefab_loaded();

		_laser = load_laser();

		// Placed at the gun's local origin, so the beam starts at the gun and turns with it.
		_laser.parent = _gun;
		_laser.localPosition = Vector3.zero;
		
		_laser_go = _laser.gameObject;
        _laser_mat = _laser.renderer.material;

		// Hidden until laser_to first shows it.
		_laser_go.SetActive(false);
	}

    public virtual Transform load_laser()
    {
        return ResourcesManager.GetInstatinatedPrefab("Prefubs/Projectiles/human_blaster_beam").transform;
    }

	protected float damage_multipler
	{
	    get
	    {
	        return _damage_multiplier;
	    }

	    set
	    {
	        _damage_multiplier = value;
            
	        // Stored as the extra above base damage, so x1 gives 0 and x32 gives 31; recalc then
	        // applies it.
	        attributes.damage.multiplier = _damage_multiplier - 1;
	        attributes.recalc();

            if (_laser_mat)
            {
                // Opacity follows the square root of the multiplier: x1 gives 0.4, x4 gives 0.8.
                _laser_mat.SetFloat("_Alpha", Mathf.Sqrt(_damage_multiplier)/2.5f);
            }
	    }
	}

    public override void play_attack_sound()
    {
        MonoSingleton<SoundManager>.Instance.play("blaster", object_transform.position, false);
    }

    public override void play_event(ReplayEvent ev)
	{
		switch (ev.type)
		{
			case ReplayEvent.TYPE_CUSTOM:
			{
				if (ev.value_s == "stop_attack")
				{
					stop_attack();
				}
			}
			break;

			default:
			{
				base.play_event(ev);
			}
			break;
		}
	}
}
