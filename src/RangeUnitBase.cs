/*
 * A ranged unit that turns its look object toward targets on the horizontal plane at a limited
 * rate, then fires from its gun. When projectile speed is zero, the base class resolves the shot;
 * otherwise the unit spawns a moving projectile effect and fills in its damage, aoe, speed and
 * length. Every shot ends with a muzzle flash when a flash prefab and a gun are present.
 */
using UnityEngine;

public class RangeUnitBase : UnitBase
{

    
	public override void look_at(ObjectBase target)
	{
		look_at(target.object_transform.position);
	}

	public override void look_at(Vector3 target_pos)
	{
		Vector3 direction = target_pos - look_object.position;
		// Height is dropped so that only yaw changes, and the zero check stops LookRotation from
		// getting a zero direction when the target is straight above or at the same spot.
		direction.y = 0;

		if (direction == Vector3.zero)
			return;
		
		Quaternion rotation = Quaternion.LookRotation(direction);
		// Turns at most 150 degrees per second of fixed time per call; for example, with a 0.02 s
		// fixed step that is 3 degrees per call.
		look_object.rotation = Quaternion.RotateTowards(look_object.rotation, rotation, Time.fixedDeltaTime * 150.0f);
	}
	
	public override void on_prefab_loaded()
	{
		// init_gun runs first, so _gun is set before the base loading steps run.
		init_gun();
		base.on_prefab_loaded();
	}

    protected virtual Vector3 bullet_inital_position
    {
        // Falls back to model_center when the prefab has no gun transform.
        get { return _gun ? _gun.position : model_center; }
    }
    
	protected virtual void spawn_muzzleflash()
	{
		if (!string.IsNullOrEmpty(muzzleflash_prefab) && _gun)
		{
			var muzzleflash = EffectsManager.Instance.spawn_effect(muzzleflash_prefab, 0.1f);
			muzzleflash.cachedTransform.position = _gun.position;
			muzzleflash.cachedTransform.rotation = _gun.rotation;
		}
	}
    
    protected override ProjectileBase spawn_bullet(ObjectBase target, Vector3 fake_target, DamageType dt = DamageType.NORMAL)
    {
        // A projectile speed of zero means the base class resolves the shot directly, and no
        // projectile effect is spawned here.
        if (attributes.projectile_speed == 0)
        {
            var h = base.spawn_bullet(target, fake_target);
            spawn_muzzleflash();
            return h;
        }
        
        AutoDestroyEffect effect = EffectsManager.Instance.spawn_effect(projecctile_prefab, 15);
        effect.cachedTransform.position = bullet_inital_position;

        ProjectileBase projectile = effect.cachedGameObject.AddOrGetComponent<ProjectileBase>();
        projectile.effect = effect;
        // With a live target the projectile tracks it and faces its model center; otherwise it
        // heads for the fixed fake_target point.
        if (target)
        {
            projectile.target = target;
            effect.cachedTransform.LookAt(target.model_center);
        }
        else
        {
            projectile.set_target_position(fake_target);
            effect.cachedTransform.LookAt(fake_target);
        }

        projectile.attacker = this;
        // get_result_damage receives the target, which is null on the fake_target branch.
        projectile.damage = get_result_damage(target);
        
        // Reads priorities[0], so priorities must hold at least one entry.
        projectile.primary_target = priorities[0];
        projectile.primary_multiplier = attributes.primary_damage_multiplier;
        
        
        projectile.aoe = attributes.attack_aoe.value;
        projectile.speed = attributes.projectile_speed;
        projectile.length = projectile_length;
        
        spawn_muzzleflash();

        return projectile;
    }

    /// <summary>
    /// Defaults to zero; subclasses override it to give projectiles a length.
    /// </summary>
    protected virtual float projectile_length
    {
        get{ return 0.0f; }
    }
}
