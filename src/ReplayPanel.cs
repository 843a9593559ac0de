/*
 * Drives the replay HUD. Update shows the time left from ReplayManager and, once it is no longer
 * positive, runs on_replay_end a single time, guarded by _ended. on_replay and on_mode_changed
 * clear that flag, reset the destruction panel and hide the end overlay. The speed button cycles
 * the global Time.timeScale.
 */
using UnityEngine;

public class ReplayPanel : BaseGuiElement
{
	public UIButtonMessage replay_btn;
	public UIButtonMessage replay_btn2;
	public UIButtonMessage replay_speed_btn;
	public UIButtonMessage return_home;
	public UILabel text;
	public UILabel time;
	public UILabel replay_id;
	public GameObject stars_container;
	public GameObject overlay_container;
	public GameObject time_container;
	public DestructionPanel destruction;
	/// <summary>
	/// Keeps on_replay_end from running on every frame after the time runs out.
	/// </summary>
	private bool _ended;

	public override void Start()
	{
		setup_button(replay_btn, "on_replay", LanguageManager.get_key("replay_rewind_btn"));
		setup_button(replay_btn2, "on_replay", LanguageManager.get_key("replay_rewind_btn"));

		setup_button(return_home, "on_home", LanguageManager.get_key("replay_home_btn"));
	}

	public void Update()
	{
		if (MonoSingleton<ReplayManager>.Instance.seconds_left > 0)
		{
			time.text = MonoSingleton<ReplayManager>.Instance.seconds_left.seconds_to_time(4);
		}
		else if(!_ended)
		{
			_ended = true;
			on_replay_end();
		}
	}

	public void on_replay_start()
	{
		text.text = LanguageManager.get_key("replay_title");
		time_container.SetActive(true);
		replay_speed_btn.gameObject.SetActive(true);
		replay_btn.gameObject.SetActive(true);
	}

	void on_replay_end()
	{
		Config.field.clear_field();

		overlay_container.SetActive(true);
		time_container.SetActive(false);
		replay_speed_btn.gameObject.SetActive(false);
		replay_btn.gameObject.SetActive(false);
		text.text = string.Empty;
		time.text = string.Empty;
	}

	public void on_mode_changed()
	{
		destruction.reset();
		overlay_container.SetActive(false);
		// Time.timeScale is global, so it is restored to 1 and the button label reset to match.
		Time.timeScale = 1;

		setup_button(replay_speed_btn, "on_speed", "1x");

		if (!string.IsNullOrEmpty(MonoSingleton<ReplayManager>.Instance.current_replay_filename))
		{
			replay_id.text = MonoSingleton<ReplayManager>.Instance.current_replay_filename;
		}
		else
		{
			replay_id.text = string.Empty;
		}

		_ended = false;
	}

	void on_replay()
	{
		_ended = false;
		MonoSingleton<ReplayManager>.Instance.reload_current_replay();
		destruction.reset();
		overlay_container.SetActive(false);
	}

	void on_speed()
	{
		// Cycles 1 → 2 → 4 → 0.5 → 1; any other value falls back to 1. The label comes from
		// ToString, for example "0.5x".
		if (Time.timeScale == 1)
			Time.timeScale = 2;
		else if (Time.timeScale == 2)
			Time.timeScale = 4;
		else if (Time.timeScale == 4)
			Time.timeScale = 0.5f;
		else 
			Time.timeScale = 1;
		setup_button(replay_speed_btn, "on_speed", Time.timeScale.ToString () + "x");
	}

	void on_home()
	{
		Config.scene.return_home();
	}
}
