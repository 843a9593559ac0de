using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds, the voice-overs and the music of the current mode from
/// Resources/NewSounds. Each sound name has its own source, placed where it sounds.
/// </summary>
public class SoundManager : MonoSingleton<SoundManager>
{
	const string PATH = "NewSounds/";
	// Music per mode: 0 home, 1 PvE, 2 another player's base, 3 attack.
	static readonly string[] MUSIC = { "music_home", "music_pve", "music_view", "music_battle" };
	// The same limited sound does not start again within this many seconds.
	const float REPEAT_LIMIT = 0.1f;
	const float FADE_SPEED = 1f;

	AudioSource _music;
	AudioSource _voice;
	Dictionary<string, AudioSource> _sounds = new Dictionary<string, AudioSource>();
	Dictionary<string, float> _last_play = new Dictionary<string, float>();
	int _mode = -1;
	bool _all_muted;
	bool _disabled;
	float _music_fade = 1f;
	float _music_fade_target = 1f;

	public void init()
	{
		if (_music != null) return;
		_music = gameObject.AddComponent<AudioSource>();
		_voice = gameObject.AddComponent<AudioSource>();
		update_music_volume();
	}

	void Update()
	{
		if (_music == null || _music_fade == _music_fade_target) return;
		float step = FADE_SPEED * Time.unscaledDeltaTime;
		_music_fade = _music_fade < _music_fade_target ? Mathf.Min(_music_fade + step, _music_fade_target) : Mathf.Max(_music_fade - step, _music_fade_target);
		update_music_volume();
	}

	bool silent { get { return Config.sound_muted || _all_muted || _disabled; } }

	void update_music_volume()
	{
		if (_music == null) return;
		_music.volume = Config.music_muted || _all_muted || _disabled ? 0f : Config.SOUND_VOLUME * _music_fade;
	}

	AudioClip load(string name)
	{
		return Resources.Load<AudioClip>(PATH + name);
	}

	public void play(string name)
	{
		play(name, 1f);
	}

	public void play(string name, float volume)
	{
		play(name, transform.position, true, volume);
	}

	public void play(string name, Vector3 position, bool limit = true)
	{
		play(name, position, limit, 1f);
	}

	void play(string name, Vector3 position, bool limit, float volume)
	{
		if (silent) return;
		float last;
		if (limit && _last_play.TryGetValue(name, out last) && Time.time - last < REPEAT_LIMIT) return;
		_last_play[name] = Time.time;

		AudioSource source;
		if (!_sounds.TryGetValue(name, out source))
		{
			GameObject go = new GameObject(name);
			go.transform.parent = transform;
			source = go.AddComponent<AudioSource>();
			source.clip = load(name);
			_sounds[name] = source;
		}
		source.transform.position = position;
		source.volume = SettingsManager.sound_volume * volume;
		source.Play();
	}

	public void play_voice(string name)
	{
		if (silent) return;
		_voice.clip = load(name);
		_voice.volume = SettingsManager.sound_volume;
		_voice.Play();
	}

	public void stop_voice()
	{
		if (_voice != null) _voice.Stop();
	}

	/// <summary>
	/// Starts the music of the mode unless it already plays.
	/// </summary>
	public void set_mode(int mode)
	{
		init();
		if (mode == _mode) return;
		_mode = mode;
		_music.clip = load(MUSIC[mode]);
		update_music_volume();
		_music.Play();
	}

	public void fade_music(float volume)
	{
		_music_fade_target = volume;
	}

	public void reset()
	{
		stop_voice();
		foreach (AudioSource source in _sounds.Values) source.Stop();
		_music_fade = _music_fade_target = 1f;
		_mode = -1;
		update_music_volume();
	}

	public void mute_sound()
	{
		Config.sound_muted = !Config.sound_muted;
		SettingsManager.write_bool("sound_muted", Config.sound_muted);
	}

	public void mute_music()
	{
		Config.music_muted = !Config.music_muted;
		SettingsManager.write_bool("music_muted", Config.music_muted);
		update_music_volume();
	}

	/// <summary>
	/// Silences everything while a video ad plays.
	/// </summary>
	public void mute_all_sounds()
	{
		_all_muted = true;
		update_music_volume();
	}

	public void unmute_all_sounds()
	{
		_all_muted = false;
		update_music_volume();
	}

	/// <summary>
	/// Stops every sound for good after an audio engine error.
	/// </summary>
	public void disable_all_sounds()
	{
		_disabled = true;
		reset();
		if (_music != null) _music.Stop();
	}
}
