/*
 * Records one object's position and rotation as timed frames, then plays them back on a newly
 * spawned replayable instance. While recording, Start stores a full first frame and FixedUpdate
 * samples changes every 1/FPS seconds, adding any events queued by add_event. write_binary and
 * read_binary move the timeline to and from a stream. After play, FixedUpdate takes each frame
 * whose time has come. It spawns the object on the first frame, applies the later ones, and
 * interpolates toward upcoming targets. All timing comes from the ReplayManager's current time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ReplayObject : MonoBehaviour 
{		
	/// <summary>
	/// Event type codes stored in frames and matched during the playback lookahead.
	/// </summary>
	private const sbyte POSITION_EVENT = 1;
	private const sbyte ROTATION_EVENT = 3;
	private const sbyte DELETE_OBJECT_EVENT = 4;

	public int object_id;
	public int player;
	public string class_name;
	public int level;
	public float max_time = 0;

	/// <summary>
	/// Recording samples every 1/FPS seconds and playback looks 2/FPS seconds ahead; at 10 these
	/// are 0.1 s and 0.2 s.
	/// </summary>
	public static float FPS = 10f;

	/// <summary>
	/// _timer is the replay time of the next recording sample; _playing switches every tick between
	/// recording and playback.
	/// </summary>
	private float _timer = 0;
	private bool _playing = false;
	
	private Transform[] tracked_transforms;
	private string[] transform_pathes;
	private Vector3[] last_positions;
	private Vector3[] last_scales;
	private Quaternion[] last_rotations;
	
	/// <summary>
	/// Frames in time order: recording appends to the end and playback consumes from the front.
	/// </summary>
	private List<ReplayFrame> timeline = new List<ReplayFrame>();
	private ReplayFrame _current_frame = null;
	
	private List<ReplayEvent> _events_to_add = new List<ReplayEvent>();
	
	private Transform _object = null;
	private IReplayable _field_object = null;
	
	/// <summary>
	/// Interpolation targets and the seconds left to reach them, set by the lookahead and used up
	/// in FixedUpdate.
	/// </summary>
	private Vector3 _next_pos = Vector3.zero;
	private Quaternion _next_rot = Quaternion.identity;
	
	private float _next_pos_delta = 0;
	private float _next_rot_delta = 0;
	
	void Start() 
	{
		// A component already switched to playback records no first frame.
		if(_playing) return;
		
		ReplayFrame frame = new ReplayFrame();
		frame.time = MonoSingleton<ReplayManager>.Instance.get_current_time();
		
		tracked_transforms = new Transform[]{ gameObject.transform };
		last_positions = new Vector3[tracked_transforms.Length];
		last_scales = new Vector3[tracked_transforms.Length];
		last_rotations = new Quaternion[tracked_transforms.Length];
		transform_pathes = new string[tracked_transforms.Length];

		for (int i=0;i<tracked_transforms.Length;i++) 
		{
			string path = tracked_transforms[i].GetPath();
			transform_pathes[i] = path;
			
			// The first frame holds exactly one position event followed by one rotation event,
			// which create_object relies on.
			frame.add_event( POSITION_EVENT,tracked_transforms[i].position); 
			frame.add_event( ROTATION_EVENT, tracked_transforms[i].rotation); 
			last_positions[i]=tracked_transforms[i].position;
			last_scales[i]=tracked_transforms[i].localScale;
			last_rotations[i]=tracked_transforms[i].rotation;
		}
		timeline.Add(frame);
	}
	
	private bool object_not_null
	{
		// The Equals check also catches objects that report themselves equal to null, as destroyed
		// Unity objects do.
		get{ return _field_object != null && !_field_object.Equals(null); }
	}

	private void FixedUpdate()
	{
		if (_playing)
		{
			if (object_not_null)
			{
				// Each step covers delta/_next_pos_delta of the remaining distance, so the target
				// is reached as the time runs out; for example, a 0.02 s step with 0.1 s left
				// moves a fifth of the way.
				if(_next_pos_delta > 0)
				{
					float delta = Mathf.Min(Time.deltaTime, _next_pos_delta);
					_field_object.replay_position = Vector3.Lerp(_field_object.replay_position, _next_pos, delta / _next_pos_delta);
					_next_pos_delta -= Time.deltaTime;
				}
				
				if(_next_rot_delta > 0)
				{					
					float delta = Mathf.Min(Time.deltaTime, _next_rot_delta);
					_field_object.replay_rotation = Quaternion.Lerp(_field_object.replay_rotation, _next_rot, delta / _next_rot_delta);
					_next_rot_delta -= Time.deltaTime;
				}
			}
		}
		
		float time = MonoSingleton<ReplayManager>.Instance.get_current_time();
		
		if(_playing)
		{
			// A frame is removed once its time is reached, so it is applied only once.
			if(timeline.Count > 0 && time >= timeline[0].time)
			{
				_next_pos_delta = 0;
				
				_current_frame = timeline[ 0];
				timeline.RemoveAt( 0);
				
				// The first due frame spawns the object instead of being applied.
				if(!_object)
				{
					create_object(_current_frame);
					return;
				}
				
				if(object_not_null) _current_frame.apply_frame(_field_object);
			}
			
			// Finds the nearest upcoming position and rotation within 2/FPS seconds, and sets how
			// long interpolation has to reach each of them.
			for(int i = 0; i < timeline.Count; i++)
			{
				if (timeline[i].time > time + 2f / FPS) break;
				
				bool pos_change_read = false;
				bool rot_change_read = false;
				for( int j = 0; j < timeline[ i].events.Count; j++)
				{
					if(!pos_change_read && timeline[i].events[j].type == POSITION_EVENT)
					{
						_next_pos = timeline[i].events[j].value_v;
						_next_pos_delta = timeline[i].time - time;
						pos_change_read = true;
					}
					
					if(!rot_change_read && timeline[i].events[j].type == ROTATION_EVENT)
					{
						_next_rot = timeline[i].events[j].value_q;
						_next_rot_delta = timeline[i].time - time;
						rot_change_read = true;
					}
				}
				// Stops once both targets are found, so later frames do not replace the nearer
				// ones.
				if(pos_change_read && rot_change_read) break;
			}
		}
		else
		{
			if(time >= _timer)
			{
				track();
				_timer = time + 1f / FPS;
			}
		}
	}
	
	public void add_event(ReplayEvent ev)
	{
		_events_to_add.Add( ev);
	}

	/// <summary>
	/// Closes the recording with a final frame that holds the pending events plus a delete event,
	/// and extends max_time to it.
	/// </summary>
	private void on_destroy()
	{
		ReplayFrame frame = new ReplayFrame();
		frame.time = MonoSingleton<ReplayManager>.Instance.get_current_time();
		
		for (int i=0;i<_events_to_add.Count;i++) 
		{
			frame.add_event(_events_to_add[i]); 
		}
		frame.add_event(DELETE_OBJECT_EVENT, null);
		
		_events_to_add.Clear();
		
		timeline.Add(frame);
		max_time = frame.time;
	}
		
	/// <summary>
	/// Adds an event only when the position or rotation differs from the last recorded value, and
	/// drops empty frames, so a still object with no pending events adds nothing.
	/// </summary>
	private void track()
	{
		ReplayFrame frame = new ReplayFrame();
		frame.time = MonoSingleton<ReplayManager>.Instance.get_current_time();
		
		for (int i=0;i<tracked_transforms.Length;i++) 
		{
			if (last_positions[i] != tracked_transforms[i].position) 
			{
				frame.add_event( POSITION_EVENT,tracked_transforms[i].position); 
				last_positions[i]=tracked_transforms[i].position;
			}
			
			if (last_rotations[i] != tracked_transforms[i].rotation) 
			{
				frame.add_event( ROTATION_EVENT, tracked_transforms[i].rotation); 
				last_rotations[i]=tracked_transforms[i].rotation;
			}
		}
		
		for( int i = 0; i < _events_to_add.Count; i++)
		{
			frame.add_event( _events_to_add[i]);	
		}
		_events_to_add.Clear();
		
		if(frame.events.Count > 0) 
		{
			timeline.Add(frame);
			max_time = frame.time;
		}
	}
	
	/// <summary>
	/// Field order here must match read_binary: player, class_name, level, frame count, then the
	/// frames.
	/// </summary>
	public void write_binary(BinaryWriter writer)
	{
		writer.Write(player);
		writer.Write(class_name);
		writer.Write(level);
		
		writer.Write(timeline.Count);
		foreach(ReplayFrame frame in timeline)
		{
			frame.write_binary(writer);
		}
	}
	
	/// <summary>
	/// Replaces the timeline; max_time is only raised here, to the latest frame time.
	/// </summary>
	public void read_binary(BinaryReader reader)
	{
		player = reader.ReadInt32();
		class_name = reader.ReadString();
		level = reader.ReadInt32();
		
		int size = reader.ReadInt32();
		timeline = new List<ReplayFrame>(size);
		
		while(size > 0)
		{
			size--;
			
			ReplayFrame frame = new ReplayFrame();
			frame.read_binary(reader);
			timeline.Add(frame);
			
			max_time = Mathf.Max(max_time, frame.time);
		}
	}
	
	/// <summary>
	/// Uses this transform as the playback marker, spawns a class_name instance for player, and
	/// gives it the start position; if the frame does not hold exactly two events, the start
	/// position stays at zero.
	/// </summary>
	private void create_object(ReplayFrame frame)
	{
		_object = transform;
		
		Vector3 pos = Vector3.zero;
		if(frame.events.Count == 2)
		{
			ReplayEvent ev = frame.events[0];
			
			pos = ev.value_v;
		}
		
		Baseclass bc = ObjectBase.class_baseclass_from_name(class_name);
		_field_object = bc.get_new_instance() as IReplayable;
		
		(_field_object as ObjectBase).player = player;
		
		_field_object.replay_inital_position = pos;
		_field_object.replay_mode(this);
	}
	
	public void play()
	{
		_playing = true;
	}
}
