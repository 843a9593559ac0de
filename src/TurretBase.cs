/*
 * A base class for stationary attacking buildings. on_init creates the AI unless the turret is
 * upgrading or in replay, and on_prefab_loaded defaults the gun to the object's own transform and
 * picks up its BuildingAnimation. spawn_bullet either lets the base class resolve an instant hit
 * or spawns a projectile effect at the gun; after that it adds a muzzle flash and, if the class
 * defines one, a trail sent toward the target with random angular jitter. Selecting the turret
 * rebuilds its range and safety-range discs, and deselecting removes them.
 */
using System;
using UnityEngine;

public class TurretBase : BuildingBase
{
    protected BuildingAnimation _animation_controler;
    protected Transform _gun;
    protected string muzzle_path;
    
    /// <summary>
    /// Static values shared by every turret: the trail's move speed and the jitter amount in
    /// degrees.
    /// </summary>
    private static float _m_lerperMoveSpeed = 15.0f;
    private static float _m_angleJitterAmount = 5.0f;

    public override void on_init()
    {
        base.on_init();
        // No AI is created while upgrading or in replay mode, so those turrets do not run their
        // own targeting.
        if (!is_upgrading && !_replay_mode)
            init_ai();

        muzzle_path = base_class.muzzle_path;
    }

    public override bool is_turret
    {
        get { return true; }
    }

    protected virtual void init_ai()
    {
        _ai = new TurretAI(this);
    }

    public virtual Transform gun
    {
        get{ return _gun; }
    }
    
    public virtual string projectile_path
    {
        get{ return "Prefubs/Projectiles/test_projectile"; }
    }

	public override void on_prefab_loaded()
	{
		// _gun defaults to the object's own transform, and subclasses may replace it after this
		// method runs.
		_gun = object_transform;
		
		base.on_prefab_loaded();
		
		_animation_controler = _prefab.GetComponent<BuildingAnimation>();
    }
    
    protected override ProjectileBase spawn_bullet(ObjectBase target, Vector3 fake_target, DamageType dt = DamageType.NORMAL)
    {
        // This position is used only to aim the trail.
        Vector3 target_position = (target != null) ? target.object_transform.position : fake_target;
        
        ProjectileBase projectile = null;
        Transform current_gun = gun;
        
        if (attributes.projectile_speed == 0)
        {
            base.spawn_bullet(target, fake_target, dt);
        }
        else
        {
            AutoDestroyEffect effect = EffectsManager.Instance.spawn_effect(projectile_path, 15);
            effect.cachedTransform.position = current_gun.position;
            projectile = effect.cachedGameObject.AddOrGetComponent<ProjectileBase>();
            projectile.effect = effect;
            projectile.target = target;
            // Both the live target and the fake position are passed on; the projectile decides
            // which one it follows.
            projectile.set_target_position(fake_target);
            projectile.attacker = this;
            // Uses the raw damage attribute, where RangeUnitBase uses get_result_damage.
            projectile.damage = attributes.damage.value;
            projectile.speed = attributes.projectile_speed;
            projectile.aoe = attributes.attack_aoe.value;
        }
        
        spawn_muzzleflash(current_gun);

        if (!string.IsNullOrEmpty(base_class.trail_path))
        {
            AutoDestroyEffect effect = EffectsManager.Instance.spawn_effect(base_class.trail_path, 1);
            effect.cachedTransform.position = current_gun.position;
            // The yaw comes from LookRotation of (gun minus target), so the effect faces away from
            // the target. Each axis then gets the difference of two random values in [-1, 1] times
            // 5, which is up to ±5 degrees.
            effect.cachedTransform.rotation = Quaternion.Euler(new Vector3(0, Quaternion.LookRotation(effect.cachedTransform.position - target_position).eulerAngles.y, 0)) * 
                Quaternion.Euler(new Vector3(UnityEngine.Random.value - UnityEngine.Random.value, UnityEngine.Random.value - UnityEngine.Random.value, UnityEngine.Random.value - UnityEngine.Random.value) * _m_angleJitterAmount);

            PointLerp pl = null;
            
            // Reuses an existing PointLerp on the effect, such as when the effect object was used
            // before, and only adds one when none is present.
            if ((pl = effect.GetComponent<PointLerp>()) == null)
            {
                pl = effect.cachedGameObject.AddComponent<PointLerp>();
            }

            pl.ManualStart();
            pl.MoveSpeed = _m_lerperMoveSpeed;
            // Because the effect faces away from the target, rotation*back points toward it;
            // scaled by the distance, the end point lands about at the target, shifted by the
            // jitter.
            pl.EndPos = effect.cachedTransform.rotation * Vector3.back *
                        Vector3.Distance(effect.cachedTransform.position, target_position) + effect.cachedTransform.position;
        }

        return projectile;
    }

    protected virtual void spawn_muzzleflash(Transform current_gun)
    {
        if (!string.IsNullOrEmpty(muzzle_path))
        {
            if (!current_gun)
            {
                Debug.Log("GUN NULLL !!!!", this);
                return;
            }
            
            // The flash lasts muzzle_destroy_time, which is 0.05 by default.
            AutoDestroyEffect kMuzzleFlash = EffectsManager.Instance.spawn_effect(muzzle_path, muzzle_destroy_time);
            kMuzzleFlash.cachedTransform.position = current_gun.position;
            kMuzzleFlash.cachedTransform.rotation = current_gun.rotation;
        }
    }

    protected virtual float muzzle_destroy_time
    {
        get{ return 0.05f; }
    }

    public override void on_select(BaseTool tool)
    {
        base.on_select(tool);

        // Existing discs are destroyed first, so repeated selection does not stack them.
        if (_range_highlight)
            DestroyImmediate(_range_highlight);
        if (_safety_range_highlight)
            DestroyImmediate(_safety_range_highlight);

        // Only a range larger than one cell is drawn; the scale is twice the range because it sets
        // the disc's diameter.
        if (attributes.range.value > Config.CELL_SIZE)
        {
            _range_highlight = ResourcesManager.GetInstatinatedPrefab("Prefubs/Misc/object_radius");
            _range_highlight.transform.parent = transform;
            _range_highlight.transform.localPosition = Vector3.zero;
            _range_highlight.transform.localScale = new Vector3(attributes.range.value * 2, 1, attributes.range.value * 2);
            // Traps get a red disc and other turrets a green one; setting sharedMaterial's color
            // changes it for every object that uses that material.
            if (this is TrapControllerBase)
            {
                _range_highlight.renderer.sharedMaterial.color = Color.red;
            }
            else
            {
                _range_highlight.renderer.sharedMaterial.color = Color.green;
            }
        }

        if (attributes.safety_range.value > Config.CELL_SIZE)
        {
            _safety_range_highlight = ResourcesManager.GetInstatinatedPrefab("Prefubs/Misc/artillery_safe_radius");
            _safety_range_highlight.transform.parent = transform;
            _safety_range_highlight.transform.localPosition = Vector3.zero;
            _safety_range_highlight.transform.localScale = new Vector3(attributes.safety_range.value * 2, 1, attributes.safety_range.value * 2);
        }
    }

    public override void on_deselect(BaseTool tool)
    {
        base.on_deselect(tool);
        if (_range_highlight)
            DestroyImmediate(_range_highlight);
        if (_safety_range_highlight)
            DestroyImmediate(_safety_range_highlight);
    }

    protected override void start_attack_animation()
    {
        if (_animation_controler != null)
        {
            _animation_controler.play_attack(attributes.attack_rate.value);
        }
    }

    public override void stop_attack()
    {
        if (_animation_controler != null)
        {
            _animation_controler.stop_all();
        }
    }

    public override int object_mask(int caster_player)
    {
        // Enemy casters get mask 40, and the owner gets the ground mask.
        return (player != caster_player) ? 40 : (int)BaseObjectType.GROUND;
    }

    protected override Vector2 shadow_style { get { return BuildingShadowManager.DEFAULT_CONE; } }
    
    public override Vector3 shadow_size
    {
        get
        {
            float scale = base_class.scale;
            // The shadow is the footprint in world units times the class scale; for example, a 2x2
            // footprint with scale 1.5 gives 3 cells per side.
            return new Vector3(width * Config.CELL_SIZE * 1f * scale, 0, height * Config.CELL_SIZE * 1f * scale);
        }
    }
    public override Vector2 shadow_margin { get { return new Vector2(0.7f, -0.7f); } }

    protected override void play_select_sound()
    {
        SoundManager.Instance.play("select_turrets", object_transform.position);
    }
}
