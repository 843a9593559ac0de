/*
 * Projectile skill that launches each rocket from the caster's position with a random heading,
 * aimed at a target object.
 */
using UnityEngine;

public class RocketVolley : ProjectileSkill
{
	protected override ProjectileBase spawn_projectile(ObjectBase obj)
	{
		AutoDestroyEffect projectileObj = MonoSingleton<EffectsManager>.Instance.spawn_effect(
            _projectile_prefab_path, 
            5f);
        projectileObj.cachedTransform.position = caster_object.object_transform.position;
		// The rocket gets a random yaw and is then lifted 2 units. Translate moves in local space,
		// but a pure yaw leaves up unchanged.
		projectileObj.cachedTransform.localRotation = Quaternion.Euler(0, Random.Range(0f, 360f), 0f);
		projectileObj.cachedTransform.Translate(Vector3.up * 2f);

		
		// The projectile component is added to the spawned effect, which has a 5 second lifetime
		// and is stored as the projectile's effect.
		SkillProjectile projectile = projectileObj.cachedGameObject.AddComponent<RocketVoleyProjectile>();
		projectile.effect = projectileObj;
		projectile.speed = base_class.projectile_speed;
	    projectile.target = obj;
		projectile.hit_effect = _effect_prefab_path;
		projectile.hit_effect_timer = 0.5f;
		projectile.effects = _effects;
		
		return projectile;
	}
}
