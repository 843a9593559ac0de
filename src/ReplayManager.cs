/*
 * Records a battle and plays it back. start_record clears the list, turns recording on and has the
 * field register its recordable objects through register_object_replay. get_replay serialises what
 * was collected and stops recording. load_replay downloads a file, and play rebuilds one
 * ReplayObject per entry on new GameObjects, keeping the longest timeline for the countdown.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Records a battle: each field object gets a ReplayObject that keeps its timeline. get_replay
/// writes them all (count, then each object); load_replay downloads such a file from
/// SharedConfig.replay_url and plays it back in MODE_REPLAY.
/// </summary>
public class ReplayManager : MonoSingleton<ReplayManager>
{
	public string current_replay_filename;

	private List<ReplayObject> _objects = new List<ReplayObject>();
	private List<GameObject> _played = new List<GameObject>();
	private bool _recording;
	private bool _playing;
	/// <summary>
	/// Reset by both start_record and play, so get_current_time counts from whichever of them ran
	/// last.
	/// </summary>
	private float _start_time;
	/// <summary>
	/// The longest max_time among the played objects. For example, 30.2 with 10 seconds gone makes
	/// seconds_left ceil(20.2) = 21.
	/// </summary>
	private float _max_time;
	private byte[] _replay;

	public float get_current_time()
	{
		return Time.time - _start_time;
	}

	public int seconds_left
	{
		get { return _playing ? Mathf.CeilToInt(_max_time - get_current_time()) : 0; }
	}

	public void reset()
	{
		stop_playing();
		_objects.Clear();
		_recording = false;
		_replay = null;
		current_replay_filename = null;
	}

	private void stop_playing()
	{
		_playing = false;
		foreach (GameObject go in _played)
		{
			if (go != null) Destroy(go);
		}
		_played.Clear();
	}

	public void start_record()
	{
		_objects.Clear();
		_recording = true;
		_start_time = Time.time;
		Config.field.update_recordable_objects();
	}

	public void register_object_replay(ObjectBase obj)
	{
		if (!_recording) return;
		ReplayObject r = obj.start_record();
		if (r != null) _objects.Add(r);
	}

	/// <summary>
	/// Ends the recording; null when nothing was recorded.
	/// </summary>
	public byte[] get_replay()
	{
		if (!_recording) return null;
		_recording = false;
		// Dropping null entries first keeps the count written equal to the number of objects that
		// follow.
		_objects.RemoveAll(r => r == null);
		MemoryStream stream = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(stream);
		// The layout is an Int32 count followed by each object's own block. play reads it in the
		// same order, so write_binary and read_binary must stay matched.
		writer.Write(_objects.Count);
		foreach (ReplayObject r in _objects) r.write_binary(writer);
		writer.Flush();
		_objects.Clear();
		return stream.ToArray();
	}

	public void load_replay(AttackListItemBase attack)
	{
		if (!attack.HasReplay) return;
		reset();
		current_replay_filename = attack.ReplayFilename;
		StartCoroutine(download(SharedConfig.replay_url + current_replay_filename));
	}

	private IEnumerator download(string url)
	{
		WWW www = new WWW(url);
		yield return www;
		// A file under 4 bytes cannot even hold the count, so it is treated as a load error.
		if (!string.IsNullOrEmpty(www.error) || www.bytes == null || www.bytes.Length < 4)
		{
			Config.gui_manager.spawn_error_text(LanguageManager.get_key("replay_load_error"));
			yield break;
		}
		_replay = www.bytes;
		Config.gui_manager.close_all_dialogs();
		play();
	}

	public void reload_current_replay()
	{
		if (_replay != null) play();
	}

	private void play()
	{
		stop_playing();
		// play always clears the field and destroys the previous replay objects, so
		// reload_current_replay restarts cleanly from the stored bytes.
		Config.field.clear_field();
		Config.mode = StageMode.MODE_REPLAY;
		// the destruction counts the recorded base's buildings only
		DestructionManager.reset();
		_max_time = 0;
		BinaryReader reader = new BinaryReader(new MemoryStream(_replay));
		int count = reader.ReadInt32();
		for (int i = 0; i < count; i++)
		{
			GameObject go = new GameObject("replay_object");
			_played.Add(go);
			ReplayObject r = go.AddComponent<ReplayObject>();
			r.read_binary(reader);
			r.play();
			_max_time = Mathf.Max(_max_time, r.max_time);
		}
		// The clock starts only after every object is built, so the time spent reading is not
		// counted.
		_start_time = Time.time;
		_playing = true;
		Config.gui_manager.replay_panel.on_replay_start();
	}
}
