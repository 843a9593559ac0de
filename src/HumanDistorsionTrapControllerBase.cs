/*
 * A trap driven by DistorsionTrapAI. It only attacks targets whose armor is high enough, and it
 * hits every masked object in its radius with anti-armor mine damage.
 */
using UnityEngine;

public class HumanDistorsionTrapControllerBase : TrapControllerBase 
{
	
	protected override void init_ai()
	{
		_ai = new DistorsionTrapAI(this);
	}
	
	protected override void LookupTargetsAndFire(int mask)
	{
		ObjectBase[] objects_in_radius = ObjectsInRadiusManager.objects_in_radius_physics_mask(object_transform.position,attributes.attack_aoe.value,mask);

		foreach(ObjectBase obj in objects_in_radius)
		{
			obj.hit(HitInfo.create(this,attributes.damage.value,DamageType.ANTI_ARMOR_MINE,HitType.DIRECT,null));
		}
	}

	protected override void PlaceEffectAt(Vector3 position)
	{
		MonoSingleton<SoundManager>.Instance.play("iskazhatel",object_transform.position);
		AutoDestroyEffect ef = (AutoDestroyEffect)MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Misc/TrapAndTeleEffects/HumanTrapImplosion",3);		
		ef.cachedTransform.position = position;
	}

	public override float attack_delay 
	{
		// A fixed 0.5 s delay replaces the base value.
		get { return 0.5f; }
	}

	public override void attack(ObjectBase target)
	{
		// Current armor is compared with the class's _min_armor. A null target, or one with lower
		// armor, skips the base attack entirely.
		if(target && target.attributes.armor.value >= base_class.get_param<int>("_min_armor"))
			base.attack(target);
	}
}
