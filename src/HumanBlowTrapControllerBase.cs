/*
 * An explosive trap. Firing deals one direct normal hit at full damage to every object in the aoe
 * radius that matches the mask. Placing the effect spawns an explosion, marks the ground and plays
 * a sound.
 */
using UnityEngine;

public class HumanBlowTrapControllerBase : TrapControllerBase 
{

	protected override void LookupTargetsAndFire(int mask)
	{
		ObjectBase[] objects_in_radius = ObjectsInRadiusManager.objects_in_radius_physics_mask(object_transform.position,attributes.attack_aoe.value,mask);

		foreach(ObjectBase obj in objects_in_radius)
		{
			obj.hit(HitInfo.create(this,attributes.damage.value,DamageType.NORMAL,HitType.DIRECT,null));
		}
	}

	protected override void PlaceEffectAt(Vector3 position)
	{
		AutoDestroyEffect ef = (AutoDestroyEffect)MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Misc/Particles/large_explosion",3);		
		ef.cachedTransform.position = position;
		// Ground marking for the blast is delegated to the substrate manager.
		Config.substrate_manager.SetRandomExplode(this);
		MonoSingleton<SoundManager>.Instance.play("mine");
	}
}
