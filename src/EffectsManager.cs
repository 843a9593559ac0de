/*
 * Pools effect instances by prefab path. spawn_effect reactivates the first inactive pooled
 * instance or instantiates a new one parented under this manager. enabled_effect and
 * disable_effect toggle an instance while keeping it under the manager, and destroy_effect drops
 * it from its pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EffectsManager : MonoSingleton<EffectsManager>
{
    private Dictionary<string, List<AutoDestroyEffect>> _effects_pool;

    public EffectsManager()
    {
        _effects_pool = new Dictionary<string, List<AutoDestroyEffect>>();
        foreach(string effect in EditorConfig.SKILLS_PREFABS)
        {
            // 32 is only the initial capacity, and the lists grow past it.
            _effects_pool[effect] = new List<AutoDestroyEffect>(32);
        }
    }
    
    public AutoDestroyEffect spawn_effect(string effect_path, float time = 0.1f) 
    {
        if (!_effects_pool.ContainsKey(effect_path))
            _effects_pool[effect_path] = new List<AutoDestroyEffect>(32);

        List<AutoDestroyEffect> effects = _effects_pool[effect_path];
        
        foreach (AutoDestroyEffect effect in effects)
        {
            // An instance counts as free when its GameObject is inactive, and its timeout is reset
            // to the requested time.
            if (!effect.cachedGameObject.activeSelf)
            {
                effect.cachedGameObject.SetActive(true);
                effect.destroy_timeout = time;
                effect.init();
                return effect;
            }
        }
        
        GameObject effect_go = ResourcesManager.GetInstatinatedPrefab(effect_path);

        var aed = effect_go.GetComponent<AutoDestroyEffect>();

        // Prefabs without the component get one added, so they can be pooled.
        if (!aed)
            aed = effect_go.AddComponent<AutoDestroyEffect>();

        aed.destroy_timeout = time;
        // The path is stored so that destroy_effect can find the right pool.
        aed.effect_path = effect_path;
        aed.cachedTransform.parent = cachedTransform;

        aed.init();
        effects.Add(aed);
        return aed;
    }
	
	public void enabled_effect(AutoDestroyEffect effect)
	{
        effect.reset_timer();
        effect.cachedGameObject.SetActive(true);
        effect.inactive = false;
        effect.cachedTransform.parent = cachedTransform;
	}
    
    public void disable_effect(AutoDestroyEffect effect)
    {
        effect.cachedGameObject.SetActive(false);
        effect.inactive = true;
        effect.cachedTransform.parent = cachedTransform;
    }

    public void destroy_effect(AutoDestroyEffect effect)
    {
        if (!_effects_pool.ContainsKey(effect.effect_path)) 
            return;

        List<AutoDestroyEffect> effects = _effects_pool[effect.effect_path];

        // Only removes the pool entry; the GameObject itself is not touched here.
        effects.Remove(effect);
    }

    public void clear_effects()
    {
        foreach (String effect_path in _effects_pool.Keys)
        {
            List<AutoDestroyEffect> emitters = _effects_pool[effect_path];
            foreach (AutoDestroyEffect emitter in emitters)
            {
                // Each pooled instance's own destroy is called, but the pool lists are not cleared
                // here.
                emitter.destroy();
            }
        }
    }
}
