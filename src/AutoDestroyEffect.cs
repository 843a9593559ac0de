/*
 * Timer for pooled effects. init sets an expiry time, and Update calls destroy once that time
 * passes. destroy hands the effect back to EffectsManager rather than destroying it, and manager
 * calls are skipped while Config.quiting is set.
 */
using UnityEngine;

public class AutoDestroyEffect : CachedBehaviour {
	public string effect_path;
	protected float _destroy_timer;
	public bool inactive = false;
	private float _destroy_timeout = 1.0f;

	public virtual float destroy_timeout {
		get { return _destroy_timeout; }
		set { _destroy_timeout = value; }
	}

	/// <summary>
	/// A timeout of zero or less sets the expiry to float.MaxValue, so the effect never expires on
	/// its own.
	/// </summary>
	public void init() {
		if (destroy_timeout > 0) {
			_destroy_timer = Time.time + destroy_timeout;
		} else {
			_destroy_timer = float.MaxValue;
		}
		inactive = false;
	}
	
	public virtual void Update() {
		if (Time.time > _destroy_timer) {
			destroy();
		}
	}
	
	public void reset_timer() {
		_destroy_timer = Time.time + destroy_timeout;
	}

	public void enable() {
		MonoSingleton<EffectsManager>.Instance.enabled_effect(this);
	}

	public void destroy() {
		if (!Config.quiting) {
			MonoSingleton<EffectsManager>.Instance.disable_effect(this);
		}
	}

	public virtual void OnDestroy() {
		if (!Config.quiting) {
			MonoSingleton<EffectsManager>.Instance.destroy_effect(this);
		}
	}
}
