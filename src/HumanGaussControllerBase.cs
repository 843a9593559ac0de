/*
 * A chargeable gauss turret that shows its charge on an LED material and draws a beam effect
 * alongside each bullet. The LED is found when materials load and refreshed through update_prefab,
 * which maps output against capacity to a _Fill value. In PvP battle mode, destroying it also adds
 * a destroy quest event.
 */
using UnityEngine;

public class HumanGaussControllerBase : ChargableTurretBase 
{
	private Material _charge_material;

	public override void on_materials_loaded()
	{
		base.on_materials_loaded();
		Transform led = _prefab.Find("tower/bare/turret/led");
		if (led)
		{
			_charge_material = led.renderer.material;
			// The fill is set as soon as the LED material is available.
			update_prefab();
		} else {
			Debug.LogWarning("Something wrong with gaus turret");
		}
	}

	public override void attack_destroy()
	{
		base.attack_destroy();
		if(Config.mode == StageMode.MODE_PVP_BATTLE)
		{
			QuestManager.add_event("destroy",base_class.tag,1,0,"add");
		}
	}

	protected override void update_prefab()
	{
		if (_charge_material)
		{
			// Each charge step is worth 0.2 at capacity 5, 0.14 at capacity 7, and 0.1 at any
			// other capacity.
			float cell = base_class.capacity == 5 ? 0.2f :
				(base_class.capacity == 7 ? 0.14f : 0.1f);

			// Example: capacity 5 with output 3 gives 1 - 2 × 0.2 + 0.01 = 0.61. A full charge
			// gives 1.01.
			float percentage = 1.0f - (base_class.capacity - (int)output)*cell + 0.01f;
			_charge_material.SetFloat("_Fill", percentage);
		}
	}

	public override float attack_delay { get { return 0.1f; } }

	public override void play_attack_sound()
	{
		MonoSingleton<SoundManager>.Instance.play("attack_human_gauss", object_transform.position);
	}

	protected override void start_attack_animation()
	{
		if(_animation_controler != null)
		{
			_animation_controler.play_attack();
		}
	}

	public override string projectile_path { get { return "Prefubs/Projectiles/human_gauss_projectile"; } }
	protected override ProjectileBase spawn_bullet(ObjectBase target, Vector3 fake_target, DamageType dt)
	{
		ProjectileBase bullet = base.spawn_bullet(target, fake_target, dt);
		// The beam aims at the live target, or at fake_target when there is none.
		Vector3 toPos = target ? target.object_transform.position : fake_target;
		AutoDestroyEffect ef = (AutoDestroyEffect)MonoSingleton<EffectsManager>.Instance.spawn_effect(projectile_path, 1.5f);
		ef.cachedTransform.position = gun.position;
		ef.cachedTransform.LookAt(toPos);
		// The beam's z scale is the distance divided by 18. Example: 36 units gives a z scale of
		// 2.
		ef.cachedTransform.localScale = new Vector3(1f, 1f, (toPos - gun.position).magnitude/18);
		return bullet;
	}
	public override Vector3 shadow_size
	{
		get
		{
			// The shadow is 20 percent larger than the footprint on both axes.
			return new Vector3(width * Config.CELL_SIZE * 1.2f, 0, height * Config.CELL_SIZE * 1.2f);
		}
	}
	public override Vector2 shadow_margin
	{
		get
		{
			// This evaluates to (2.5, 0) whatever the width.
			return new Vector2((3-2)+1.5f,0);
		}
	}

}
