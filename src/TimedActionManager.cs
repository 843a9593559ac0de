using UnityEngine;

/// <summary>
/// A sale that runs until end_time (server time). refresh runs once a second; on_action_end is for
/// the subclass to take its offer down.
/// </summary>
public abstract class TimedActionManager<T> : MonoSingleton<T> where T : MonoBehaviour
{
	private float _next_refresh;

	protected abstract int end_time { get; }

	public virtual bool action_enabled
	{
		get { return seconds_left > 0; }
	}

	public int seconds_left
	{
		get { return end_time - Config.scene.server_time; }
	}

	public abstract void init();

	public abstract void refresh();

	protected abstract void on_action_end();

	void Update()
	{
		if (Config.scene == null || Time.realtimeSinceStartup < _next_refresh) return;
		_next_refresh = Time.realtimeSinceStartup + 1f;
		refresh();
	}
}
