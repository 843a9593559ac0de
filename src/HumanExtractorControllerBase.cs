/*
 * An extractor whose pump child slides between PUMP_MIN_Y and PUMP_MAX_Y to show its fill level.
 * update_prefab only records the target percent and optionally spawns a collect effect. Update
 * eases the pump toward that target each frame.
 */
using UnityEngine;

public class HumanExtractorControllerBase : ExtractorBase 
{
	const float PUMP_MIN_Y = -2.21f;
	const float PUMP_MAX_Y = 0.12f;

	private Transform _pump;
	private float _percents;
	private float _new_percents;

	public override void on_materials_loaded()
	{
		base.on_materials_loaded();
		
		// -0.1 is a sentinel for "not yet positioned", so the first Update snaps the pump straight
		// to the target.
		_percents = -0.1f;
	}

	protected override void play_select_sound()
	{
		MonoSingleton<SoundManager>.Instance.play("extractor_idle",object_transform.position);
	}

	public override void on_prefab_loaded() 
	{
		base.on_prefab_loaded();
		_pump = _prefab.Find("pump");
	}

	protected override void update_prefab(float percents, bool play_animation = false)
	{

		_new_percents = percents;
		
		if (play_animation) {
			AutoDestroyEffect ef = (AutoDestroyEffect)MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Misc/Particles/HumanExtractorCollect",1.0f);
			ef.cachedTransform.position = object_transform.position + Vector3.up*5.0f;
		}
	}

	private void Update()
	{
		if(_pump)
		{
		
			if(_percents == -0.1f)
			{
				_percents = _new_percents;
				// Example: 0.5 gives y = -2.21 + 2.33 × 0.5 = -1.045.
				Vector3 lp = new Vector3(0,PUMP_MIN_Y + (PUMP_MAX_Y - PUMP_MIN_Y)*_percents,0);
				_pump.localPosition = lp;
			}
			else
			if(_percents != _new_percents)
			{
				// t is the remaining gap. Dividing deltaTime by t makes the lerp step grow as the
				// gap shrinks. Example: a gap of 0.5 at dt 0.02 moves 4 percent of the gap. Once
				// dt exceeds the gap, Lerp clamps its factor to 1 and lands exactly on the target.
				float t = _percents > _new_percents ? _percents - _new_percents : _new_percents - _percents;
				_percents = t == 0 ? 0 : Mathf.Clamp(Mathf.Lerp(_percents, _new_percents, 1 * Time.deltaTime / t), 0, 1);
				Vector3 lp = new Vector3(0,PUMP_MIN_Y + (PUMP_MAX_Y - PUMP_MIN_Y)*_percents,0);
				_pump.localPosition = lp;
			}
		}
	}
}
