/*
 * Units move across the grid field, fight, die and are shown in the scene. A move request (go_to)
 * stores the goal and starts a Seeker search; the matching callback (on_path_complete) trims the
 * path in analize_path and installs it as _path, and process_move then walks it each fixed step
 * until stop clears it. _path_step and _current_path_uid are shared by these steps, so a second
 * request is refused while one is pending and stale results are ignored. on_init must run before
 * any move request because it creates the Seeker. Animation changes are recorded as replay events
 * and played back through play_event.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Pathfinding;

/// <summary>
/// Stored as sbyte in replay animation events; on_animation_change maps animation names to these
/// values and play_replay_animation maps them back, with NONE meaning nothing is recorded.
/// </summary>
public enum AnimationUnitType : sbyte
{
     NONE = 0,
	 WALK = 1,
	 ATTACK = 2,
	 IDLE = 3,
	 DIE = 4,
	 CAST = 5,
	 DEPLOY = 6
}

/// <summary>
/// Base for grid units: pathfinding and wall handling, movement, death sinking, selection visuals,
/// save data and replay recording.
/// </summary>
public class UnitBase : ObjectBase
{
	protected UnitAnimation _animation_controler;
	protected GameObject _selection;
	protected bool _use_teleport = false;	
	protected Seeker _seeker;
	protected Path _path;
	protected Path _temp_path;
	protected float _next_waypoint_distance = 1;
	/// <summary>
	/// Square of the waypoint arrival radius, compared with sqrMagnitude in process_move; the
	/// property setter and on_init keep it in step with _next_waypoint_distance.
	/// </summary>
	protected float _sqr_next_waypoint_distance;
	/// <summary>
	/// Index of the waypoint being walked to; set to 1 for a new path because element 0 is the
	/// start position.
	/// </summary>
	protected int _current_waypoint;
	protected bool _need_fix_wall_path = false;
	/// <summary>
	/// SEARCH_PATH while a Seeker request is pending; both go_to overloads return early until it is
	/// back to IDLE.
	/// </summary>
	protected PathPhase _path_step;
	/// <summary>
	/// Id of the latest path request; on_path_complete drops any result with a different id, and
	/// stop and reset_path set it to 0 so a nonzero in-flight result no longer matches.
	/// </summary>
	protected ushort _current_path_uid = 0;
	/// <summary>
	/// Start point for the next search, passed to StartPath instead of the transform position; it
	/// is updated at each reached waypoint, by set_position, and to the bounds projection when the
	/// unit starts off the grid.
	/// </summary>
	protected Vector3 _current_path_position;
	private bool _in_in_search = false;
	private bool _force_move = false;
	/// <summary>
	/// When set, on_path_complete makes _end the last path point, restoring a goal that was
	/// projected onto the grid or placing the spot chosen by analize_path.
	/// </summary>
	private bool _add_end = false;
	/// <summary>
	/// Set when the unit starts outside the grid, so on_path_complete puts its real position in
	/// front of the path searched from the projected point.
	/// </summary>
	private bool _add_start = false;
	private Vector3 _end;
	/// <summary>
	/// Exit point of a wall crossing; its y is set to 1, which process_move reads as the teleport
	/// marker.
	/// </summary>
	private Vector3 _teleport;
	protected float _die_timer;
	protected BuildingBase _target_build;
	
	/// <summary>
	/// Shared by every unit; cycles 0..6 so successive units heading for a building get different
	/// end offsets in search_path.
	/// </summary>
	private static int RANDOM_PATH_STEP = 0;
	
	private GameObject _shadow;
	
	protected Transform  _gun;
	
	/// <summary>
	/// Setting this also refreshes the cached square used for arrival checks.
	/// </summary>
	public float next_waypoint_distance
	{
		get{
			return _next_waypoint_distance;
		}
		set{
			_next_waypoint_distance = value;
			_sqr_next_waypoint_distance = _next_waypoint_distance*_next_waypoint_distance;
		}
	}
	
	
	/// <summary>
	/// Stays true until stop clears _path, which process_move does once the last waypoint is
	/// reached.
	/// </summary>
	public override bool is_moving
	{
		get{
			return(_path != null);
		}
	}
	
	
	public override bool disable_ai
	{
		get{
			return _force_move || _replay_mode;	
		}
	}
	

	/// <summary>
	/// Builds a two-point path by hand; no search runs, _path_step and _current_path_uid are
	/// untouched, and process_move walks the straight line.
	/// </summary>
	public void go_to_without_pathfinding(Vector3 end)
	{
		if(_animation_controler != null)
			_animation_controler.play_walk();
		_current_waypoint = 1;
		_path = new ABPath();
		_path.vectorPath = new List<Vector3>(new Vector3[]{object_transform.position, end});
	}
	
	public virtual void go_to(Vector3 end, bool force = false)
	{
		// A pending search blocks new requests, so the call is silently ignored rather than
		// queued.
		if(_path_step != PathPhase.IDLE)
			return;
		_path_step = PathPhase.SEARCH_PATH;
		_force_move = force;
		// No building target, so search_path uses the end point without the spread offset.
		_target_build = null;
		search_path(end,Config.field.grid_builds_walls_mask);
	}
	
	public virtual void go_to(ObjectBase target, bool force = false)
	{
		// Also ignored for a missing target or a unit whose speed is zero or less, which could
		// never advance along the path.
		if(_path_step != PathPhase.IDLE || !target || attributes.speed.value <= 0)
			return;
		_path_step = PathPhase.SEARCH_PATH;
		_force_move = force;
		// Only a building target makes search_path offset the end around the building's size.
		_target_build = target.is_building ? target as BuildingBase : null;
		search_path(target.object_transform.position, Config.field.grid_builds_walls_mask);
	}
	
	public override void stop(bool play_idle = true)
	{
		_force_move = false;
		_path = null;
		_current_path_uid = 0;
		_path_step = PathPhase.IDLE;
		if(play_idle && _animation_controler != null)
			_animation_controler.play_idle();
	}
	
	/// <summary>
	/// Unlike stop, keeps the current _path and animation and only abandons the pending search.
	/// </summary>
	public void reset_path()
	{
		_current_path_uid = 0;
		_path_step = PathPhase.IDLE;
	}

	/// <summary>
	/// Advances one fixed step along _path and handles arrival and teleport markers.
	/// </summary>
	protected override void process_move()
	{
		if(is_dead || _path == null)
			return;
		// All waypoints consumed: snap exactly onto the last point, then stop clears the path and
		// plays idle.
		if(_current_waypoint >= _path.vectorPath.Count)
		{
			if(_path.vectorPath.Count > 0)
				object_transform.position = _path.vectorPath[_path.vectorPath.Count - 1];
			stop();
			return;
		}
		Vector3 dir  =  (_path.vectorPath[_current_waypoint]-object_transform.position).normalized;
		// The direction is zero when already exactly on the waypoint, so no move or rotation is
		// applied.
		if(dir != Vector3.zero)
		{
			// Step length is speed times fixedDeltaTime; speed 5 with a 0.02 step moves 0.1 units.
			object_transform.position 	+= dir * attributes.speed.value * Time.fixedDeltaTime;
			object_transform.rotation 	= Quaternion.Slerp(object_transform.rotation, Quaternion.LookRotation(dir) , Time.fixedDeltaTime*attributes.rotation_speed);
			
			center_tower();
		}
		
		// Intermediate waypoints count as reached within the arrival radius; the final one only
		// within one step length, so with a 0.1 step the squared threshold is 0.01 and the unit
		// stops close to the exact end.
		if((object_transform.position - _path.vectorPath[_current_waypoint]).sqrMagnitude <
				     (_current_waypoint != _path.vectorPath.Count -1 ? 
						_sqr_next_waypoint_distance : 
						attributes.speed.value*Time.fixedDeltaTime*attributes.speed.value*Time.fixedDeltaTime)) 
		{
			// The reached waypoint becomes the start for any later search.
			_current_path_position = _path.vectorPath[_current_waypoint];
			_current_waypoint++;
			if(_current_waypoint < _path.vectorPath.Count)
			{
				// A y of exactly 1 marks a wall-crossing exit added by analize_path: the unit
				// jumps there, effects spawn at both ends, two teleport replay events are recorded
				// and the path ends, since the exit is its last point.
				if(_path.vectorPath[_current_waypoint].y == 1.0f)
				{
					Vector3 target = _path.vectorPath[_current_waypoint];
					target.y = 0.0f;
					
					
					AutoDestroyEffect effect = MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Misc/teleport_in", .5f);
					effect.cachedTransform.position = _current_path_position;
					
					records_event(new ReplayEvent(ReplayEvent.TYPE_TELEPORT, _current_path_position));
					
					effect = MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Misc/teleport_out", .5f);
					effect.cachedTransform.position = target;
					
					records_event(new ReplayEvent(ReplayEvent.TYPE_TELEPORT, target));
					
					object_transform.position = target;
					_current_path_position = target;
					
					stop();
				}
			}
			return;
		}
	}
	
	protected virtual void center_tower()
	{
		
	}
	
	/// <summary>
	/// Trims and rewrites path p in place and may set _teleport, _end, _add_end, _target_build and
	/// the AI target. Returns false for a defender whose path crosses a wall, or when the unit
	/// steps straight to a free cell instead, and the caller then drops the path. True means p,
	/// possibly shortened or emptied, should be used.
	/// </summary>
	private bool analize_path(Path p)
	{
		// auto_shop applies only with a current target and a range longer than one cell; then the
		// path is cut where the target comes into range.
		ObjectBase target = _ai.current_target;
		bool auto_shop = target && attributes.range.value > Config.CELL_SIZE;
		// Segments are sampled every quarter cell when looking for the in-range point.
		float stride = Config.CELL_SIZE * 0.25f;
		// A squared threshold, compared below with squared distances to the target.
		float max_dist = attributes.range.sqrValue - 16.0f;
			
		bool find_teleport = false;
		int start_teleport_node = -1;
		
		// The search began at _current_path_position, which can lag behind the unit; points before
		// the nearest one are dropped and the real position is put first so the unit never walks
		// back.
		int nearest = -1;
		float nearest_sqr_distance = float.MaxValue;
		for(int i =0;i<p.vectorPath.Count;i++)
		{
			float sqr_distance = (p.vectorPath[i] - object_transform.position).sqrMagnitude;
			if(sqr_distance < nearest_sqr_distance )
			{
				nearest = i;
				nearest_sqr_distance = sqr_distance;
			}
		}
		if(nearest > 0)
		{
			p.vectorPath.RemoveRange(0, nearest);
			p.vectorPath.Insert(0, object_transform.position);
		}
		
		// Each segment is checked in order; the first wall found decides between attacking it and
		// crossing it.
		for(int i =1;i<p.vectorPath.Count;i++)
		{
			//search end of teleport
			if(find_teleport)
			{
				// World coordinates map to cells by dividing by CELL_SIZE; the first non-wall cell
				// after the wall is the crossing exit.
				ObjectBase wall  = Config.field.get_object_at((int)(p.vectorPath[i].x/Config.CELL_SIZE), (int)(p.vectorPath[i].z/Config.CELL_SIZE),false);
				//found end of teleport - wall at start  and empty at end
				if(!wall || !wall.is_wall)
				{
					_teleport = p.vectorPath[i];
					_teleport.y = 1.0f;
					// Keeps the path up to the node before the wall, then appends the marked exit;
					// if no exit is found the loop ends and the path is returned unchanged.
					p.vectorPath.RemoveRange(start_teleport_node+1, p.vectorPath.Count - start_teleport_node -1);
					p.vectorPath.Add(_teleport);
					return true;
				}
			}
			else
			{
				//trace from last to new
				ObjectBase obj = grid_ray_trace(p.vectorPath[i-1], p.vectorPath[i]);
				//if found wall on way
				if(obj) 
				{
					//if we cant use teleport - trow out this path or found point that locate near wall
					if(!_use_teleport)
					{
						//dont find near point fo defenders - they just dont go
						if(side == Config.SIDE_DEFENDER)
							return false;
						_target_build = obj as BuildingBase;
						//than target isn;t valid - find
						if(!_ai.is_valid_target_for_attack(obj))
						{
							Vector3 end = Config.field.get_nearest_empty_point(object_transform.position);
							// The wall cannot be attacked, so the unit steps straight to a free
							// cell without a new search. The searched path is then dropped.
							go_to_without_pathfinding(end);
							return false;
						}
						//found attack
						_ai.set_force_target(obj);
						// If the wall is not yet in attack reach, the path is cut before the
						// blocked segment so the unit walks up to it; otherwise the path is
						// emptied and it attacks from where it stands.
						if(!_ai.can_attack)
						{
							//not reached - reset path;
							p.vectorPath.RemoveRange(i, p.vectorPath.Count - i);
						}
						else
						{
							//reached - stop
							p.vectorPath.Clear();
						}
						return true;
					}
					//or find good teleport
					else
					{
						find_teleport = true;
						// The node before the wall is where the path will be cut once an exit is
						// found in later points.
						start_teleport_node = i - 1;
					}
				}
				//have target, near path and path not have wall
				else if(auto_shop)
				{
				 	//cut good path
					Vector3 start_node = p.vectorPath[i-1]; //near my position
					Vector3 end_node = p.vectorPath[i];		//near target
					Vector3 diff = end_node - start_node;
					Vector3 dir = diff.normalized;
					Vector3 current_node = start_node;

					float path_len = (start_node - end_node).magnitude;
					float passed_len = 0;
					// Walks the segment in stride steps; if its end is passed without reaching
					// range, the loop moves on to the next segment.
					while(true)
					{
						//if reached listance atack
						if(max_dist > ObjectBase.sqr_distance_to_target(current_node, target))
						{
							// The path now ends at the first sampled point in range.
							p.vectorPath.RemoveRange( i+1, p.vectorPath.Count - i - 1);
							p.vectorPath[i] = current_node;
							
							_add_end = true;
							Vector3 target_pos = target.object_transform.position;
							Vector3 diff2 = current_node - target_pos;
							Vector3 need_end_dir = diff2.normalized; //near target
							// Candidate spots lie on a circle around the target, two units nearer
							// than the in-range point.
							float dist = (target_pos - current_node).magnitude - 2.0f;
							List<Vector3> positions = new List<Vector3>(12);
							float need_end_a = Mathf.Atan2(need_end_dir.z, need_end_dir.x);
							//c\climb-wall implement need 30 degree
							for(float a = need_end_a; a < need_end_a + Mathf.PI/6; a+= Mathf.PI/36)
							{
								Vector3 t = target_pos + new Vector3(Mathf.Cos(a)*dist ,0, Mathf.Sin(a) * dist);
								Node n = Config.field.get_unit_node_at(t);
								if(n != null && n.penalty < 1000)
									positions.Add(t);
								else
									break;
							}
							for(float a = need_end_a - Mathf.PI/36; a > need_end_a - Mathf.PI/6; a-= Mathf.PI/36)
							{
								Vector3 t = target_pos + new Vector3(Mathf.Cos(a)*dist ,0, Mathf.Sin(a) * dist);
								Node n = Config.field.get_unit_node_at(t);
								if(n != null && n.penalty < 1000)
									positions.Add(t);
								else
									break;
							}
							if(positions.Count > 0)
								current_node = positions[UnityEngine.Random.Range(0, positions.Count-1)];
							// Stored so on_path_complete, seeing _add_end, makes it the last
							// waypoint.
							_end = current_node ;
							
							
							// The unit shoots the target from range, so no building is kept as the
							// walk target.
							_target_build = null;
							_ai.current_target = target;
							
							return true;
						}
						current_node += dir*stride;
						passed_len += stride;
						if(passed_len >= path_len)
							break;
					}
				}
			}
		}
		// No wall and no range cut: the trimmed path is used whole.
		return true;
	}
	
	private void on_path_complete(Path p)
	{
		//not for me
		if(_current_path_uid != p.pathID) {
			return;
		}
		if(!p.error)
		{
			// Only results of a go_to search are analysed; a rejected path leaves any existing
			// _path in place.
			if(_path_step == PathPhase.SEARCH_PATH && !analize_path(p))
			{
				_path_step = PathPhase.IDLE;
				_target_build = null;
				return;
			}
		}
		else
		{
			// On a search error the unit only becomes idle again and keeps its old path.
			Debug.LogWarning("Error in path for "+this.ToString()+" "+_path_step.ToString()+" " + p.errorLog);
			_path_step = PathPhase.IDLE;
			return;
		}
		
		//unit out of field
		if(_add_end)
		{
			if(p.vectorPath.Count > 0)
				p.vectorPath[p.vectorPath.Count - 1] = _end;
			else
				p.vectorPath.Add(_end);
		}
			
		_path = p;
		// The search started at the bounds projection, so the real off-grid position is put first.
		if(_add_start)
			p.vectorPath.Insert(0, object_transform.position);
		
		// Editor-only debug lines, kept for 5 seconds.
		for(int i =1;i<p.vectorPath.Count;i++)
		{
			Color col  = p.vectorPath[i].z != 1.0f ? Color.blue :Color.red;
			Debug.DrawLine(p.vectorPath[i-1], p.vectorPath[i], col, 5);
		}
		
		_path_step = PathPhase.IDLE;
		// Element 0 is the start position, so walking begins at element 1.
		_current_waypoint = 1;
		if(_animation_controler != null)
			_animation_controler.play_walk();
		on_path_found();
		// Flags are cleared only after a path is installed.
		_add_end = _add_start = false;
	}
	
	protected virtual void on_path_found()
	{
	}
	
	protected void search_path(Vector3 end, int mask)
	{
		// Kept so on_path_complete can restore the true goal when _add_end is set.
		_end = end;
		Vector3 final_end = end;

		// Spreads units around a building: the angle from target to unit is turned by -45 degrees
		// plus RANDOM_PATH_STEP times 15 degrees. For a unit due east with step 3, d equals 0, dy1
		// is 0.4 and dx1 is 0, so the end moves 0.4 of the building width toward the unit.
		if(_target_build != null && _path_step == PathPhase.SEARCH_PATH)
		{
			Vector3 dir =  (object_transform.position-final_end).normalized;
			float angle = Mathf.Atan2(dir.z,dir.x);
			float offset_x = _target_build.width * Config.CELL_SIZE;
			float offset_y = _target_build.height * Config.CELL_SIZE;
			float d = angle - Mathf.PI * .25f +  (RANDOM_PATH_STEP * Mathf.PI / 12.0f);
			float dx = Mathf.Cos(d) * .4f;
			float dy = Mathf.Sin(d) * .4f;
			float dx1 = dy * (1 + Mathf.Abs(dx) / .4f * 0.1f);
			float dy1 = dx * (1 + Mathf.Abs(dy) / .4f * 0.1f);
			RANDOM_PATH_STEP++;
			if(RANDOM_PATH_STEP > 6)
				RANDOM_PATH_STEP = 0;
			final_end += new Vector3(offset_x*dy1, 0, offset_y*dx1);
		}
		
		Vector3 p1 = object_transform.position;
		Vector3 p2 = final_end;
		// A start outside the grid is projected onto its bounds along the line to the goal; if no
		// projection exists, a direct two-point path gets a new id and is delivered at once.
		if(!Config.field.grid_bounds.Contains(p1))
		{
			_add_start = true;
			Vector3 point;
			if(Math3D.get_projection_to_bounds(Config.field.grid_bounds, p1, p2, out point))
			{
				p1 = point;
			}
			else
			{
				Path p = new ABPath ();
				p.vectorPath = new List<Vector3> (new Vector3[]{p1, final_end});
				p.pathID = _current_path_uid = (ushort)(_current_path_uid + 1);
				on_path_complete (p);
				return;
			}
			_current_path_position = p1;
		}
		// An off-grid goal is projected onto the bounds and _add_end restores the real one later.
		if(!Config.field.grid_bounds.Contains(p2))
		{
			Vector3 point;
			if(Math3D.get_projection_to_bounds(Config.field.grid_bounds, p2, p1, out point))
			{
				p2 = point;
				_add_end = true;
			}
		}

		// The returned pathID is stored so on_path_complete can match the callback; mask is passed
		// on unchanged.
		_current_path_uid = _seeker.StartPath(_current_path_position, p2, null, mask).pathID;
	}
	
	/// <summary>
	/// Visits every grid cell the segment crosses, in order, and returns the first wall. From cell
	/// (0,0) to (2,1): n is 4 and the visits are (0,0), (1,0), (1,1), (2,1).
	/// </summary>
	private ObjectBase grid_ray_trace(Vector3 start, Vector3 end)
	{
		int x0 = (int)(start.x/Config.CELL_SIZE);
		int z0 = (int)(start.z/Config.CELL_SIZE);
		int x1 = (int)(end.x/Config.CELL_SIZE);
		int z1 = (int)(end.z/Config.CELL_SIZE);
		
		int dx = Mathf.Abs(x1 - x0), dz = Mathf.Abs(z1 - z0);
		int x = x0, z = z0;
		int n = 1 + dx + dz;
		int x_inc = (x1 <= x0) ? -1 : 1;
		int z_inc = (z1 <= z0) ? -1 : 1;
		int error = dx - dz;
		// When dx equals dz each iteration steps both x and z, so n is reduced twice.
		bool diagonal = error == 0;
		dx *= 2;
		dz *= 2;
 
		while(n > 0)
		{
			ObjectBase obj = Config.field.get_object_at(x,z,false);
			if(obj && obj.is_wall)
			{
				return obj;
			}
			
			bool inc_x = false;
			if(error >= 0)
			{
				x += x_inc;
				error -= dz;
				inc_x = true;
			}
			if(diagonal || !inc_x)
			{
				if(error <= 0)
				{
		            z += z_inc;
		            error += dx;
				}
			}
 
			if(diagonal)
				n--;
			n--; 
        }
		return null;
	}
	
	/// <summary>
	/// Sets up physics, the Seeker and AI; must run before any go_to, since search_path uses
	/// _seeker.
	/// </summary>
	public override void on_init ()
	{
		base.on_init ();
		_sqr_next_waypoint_distance = _next_waypoint_distance*_next_waypoint_distance;
		//need to know who collide with bullet - add rigidbody
		Rigidbody rb = gameObject.AddComponent<Rigidbody>();
		rb.isKinematic = true;
		//add kollider for bullets
		BoxCollider col = gameObject.AddComponent<BoxCollider>();
		float phy = base_class.get_param<float>("_physics_size");
		// Square root of the square, so the radius is the absolute value of _physics_size.
		attributes.physics_radius = Mathf.Sqrt(phy*phy);
		col.size = new Vector3(phy, Config.CELL_SIZE, phy);
		col.center =  new Vector3(0, .5f*Config.CELL_SIZE, 0);
		
		_seeker = gameObject.AddComponent<Seeker>();
		_seeker.startEndModifier.exactEndPoint = StartEndModifier.Exactness.SnapToNode;
		// Every Seeker result goes through on_path_complete, which matches it by id.
		_seeker.pathCallback += on_path_complete;
		
		if(!_replay_mode)
			add_ai();
	}
	
	/// <summary>
	/// Dead units lose their shadow; at quality 0 it is hidden, and it is only created at nonzero
	/// quality.
	/// </summary>
	public override void add_shadow()
	{
		//clean shadow fro dead obejct
		if(is_dead)
		{
			if(_shadow)
				Destroy(_shadow);
			return;
		}
		if(_shadow)
		{
			if(QualityManager.current_quality == 0)
				_shadow.SetActive(false);
			else
				_shadow.SetActive(true);
		}
		else
		{
			if(QualityManager.current_quality != 0)
			{
				_shadow = ResourcesManager.GetInstatinatedPrefab("Prefubs/Misc/shadow");
				
				_shadow.transform.parent = transform;
				_shadow.transform.localPosition = Vector3.zero;
				_shadow.transform.localScale = new Vector3(base_class.get_param<float>("_shadow_size")*2, 1, base_class.get_param<float>("_shadow_size")*2);
			}
		}
	}
	
	public override void on_prefab_loaded ()
	{
		base.on_prefab_loaded ();
		_animation_controler = _prefab.GetComponent<UnitAnimation>();
		// Animation changes are recorded only outside replay, so playback does not record again.
		if(!_replay_mode && _animation_controler)
			_animation_controler.on_change += on_animation_change;
	}
	
	public override void play_cast_animation()
	{
		if(_animation_controler != null)
		{
			_animation_controler.play_cast();
		}
	}
	
	public override void stop_cast_animation()
	{
		if(_animation_controler != null)
		{
			_animation_controler.stop_cast();
			// Resumes walking if waypoints remain, otherwise idles.
			if(_path != null && _current_waypoint < _path.vectorPath.Count)
				_animation_controler.play_walk();
			else
				_animation_controler.play_idle();
		}
	}
	
	public override void play_idle_animation()
	{
		if(_animation_controler != null)
		{
			_animation_controler.play_idle();
		}
	}
	
	protected override void start_attack_animation()
	{
		if(_animation_controler != null)
		{
			_animation_controler.play_attack(attributes.attack_rate.value);
		}
	}

	public override void stop_attack()
	{
		base.stop_attack ();
		if(_animation_controler != null)
		{
			_animation_controler.play_idle();
		}
	}
	
	protected virtual void add_ai()
	{
		// Without an active tutorial, units of the player user get no AI.
		if(!TutorialManager.tutorial_active && Config.is_player_user()) return;

		if(side == Config.SIDE_ATTACKER)
		{
			_ai = new AttackerUnitAI(this);
		}
		else
		{
			_ai = new UnitAI(this);
			// Defenders outside PvE may cross walls, which makes analize_path search for teleport
			// exits.
			if(!Config.current_user.is_pve_user)
				_use_teleport = true;
		}
	}
	
	public virtual void reset_ai()
	{
		ai_off();
		_ai = null;
		add_ai ();
		update_healthbar_color();
	}
	
	public void ai_off()
	{
		if(_ai != null)
			_ai.enabled = false;
	}
	
	public void RemoveFromField()
	{
		RemoveItemFromAllLists();
		deactivate ();
		destroy ();
	}
	
	protected virtual void update_attack_manager()
	{
		MonoSingleton<AttackManager>.Instance.check_count();
	}
	
	/// <summary>
	/// The attack manager is updated even when the object is already gone; the message and Destroy
	/// need a live transform.
	/// </summary>
	public void destroy()
	{
		update_attack_manager();
		if(object_transform)
		{
			SendMessage("on_destroy", SendMessageOptions.DontRequireReceiver);
			Destroy(gameObject);
		}
	}
	
	protected virtual bool is_fake
	{
		get{return false;}
	}
	
	public override void deactivate ()
	{
		//add statistics
		if(!is_fake)
		{
			// Only battle modes count: a defender unit leaving counts as a kill, an attacker unit
			// as a loss.
			if(Config.mode == StageMode.MODE_PVE_BATTLE || Config.mode == StageMode.MODE_PVP_BATTLE || Config.mode == StageMode.MODE_FRIEND_TRAINING)
			{
				if(side == Config.SIDE_DEFENDER)
				{
					MonoSingleton<AttackManager>.Instance.kills++;
				}
				else
				{
					MonoSingleton<AttackManager>.Instance.died++;
					if(base_class.get_param<bool>("_support"))
						MonoSingleton<AttackManager>.Instance.support_units_count --;
					
					if(Config.scene.is_connected && !TutorialManager.tutorial_active)
						MonoSingleton<AttackManager>.Instance.check_count();
				}
			}
		}
		base.deactivate ();
	}
	
	public override void die(ObjectBase killer)
	{
		base.die(killer);
		_die_timer = 0;
		if(_animation_controler)
			_animation_controler.play_die();
	}
	
	/// <summary>
	/// After death the body sinks one unit per second from 2 seconds on and is destroyed after 4
	/// seconds.
	/// </summary>
	protected override void process_dead()
	{
		if(is_dead)
		{
			_die_timer += Time.deltaTime;
			if(_die_timer > 4)
				destroy();
			if(_die_timer > 2)
				object_transform.Translate(Vector3.down*Time.deltaTime);
		}
	}
	
	/// <summary>
	/// x and y are in cells; world position is cells times CELL_SIZE, and the next search starts
	/// here.
	/// </summary>
	public void set_position(float x ,float y )
	{
		_x = x;
		_y = y;
		object_transform.position = new Vector3(_x * Config.CELL_SIZE, 0, _y * Config.CELL_SIZE); 	
		
		_current_path_position = object_transform.position;
	}
	
	public override void update_position ()
	{
		set_position(_x, _y);
	}
	
	//|view
	public override void on_over (BaseTool tool)
	{
		if(_selection != null)
			return;
		add_selection_circle();
	}
	
	public override void on_out (BaseTool tool)
	{
		remove_selection_circle();
	}
	
	private void add_selection_circle()
	{
		float shadow_size = base_class.get_param<float>("_selection_size");
		_selection = ResourcesManager.GetInstatinatedPrefab("Prefubs/Misc/unit_selection");
		_selection.transform.parent = object_transform;
		_selection.transform.localPosition = Vector3.zero;
		// Green for the player user or player 0, red otherwise.
		_selection.renderer.material.SetColor("_TintColor",Config.is_player_user() || player == 0 ? Color.green : Color.red); 
		_selection.transform.localScale = new Vector3( shadow_size, 1,  shadow_size);
	}
	
	private void remove_selection_circle()
	{
		if(_selection != null)
		{
			Destroy(_selection);
			_selection = null;
		}
	}
	
	public override void on_select (BaseTool tool)
	{
		if(_selection != null)
			return;
		add_selection_circle();
		
		_title = Config.gui_manager.add_title_for_object(this);
	}
	
	public override void on_deselect (BaseTool tool)
	{
		remove_selection_circle();
		
		if(_title != null)
		{
			Destroy(_title.gameObject);
			_title = null;
		}
		
		if(_current_menu != null)
		{
			_current_menu.hide();
			_current_menu = null;
		}
	}
	
	public override bool execute_tool ()
	{
		_current_menu = Config.gui_manager.show_menu_for_object(this);
		_current_menu.add_info_button();
		return true;
	}
	
	public override bool execute_view_tool ()
	{
		return true;
	}
	
	public override bool execute_editor_tool ()
	{
		_current_menu = Config.gui_manager.show_menu_for_object(this);
		_current_menu.add_info_button();
		_current_menu.add_remove_button(0);
		return true;
	}
	
	public override void on_remove ()
	{
		if(Config.mode == StageMode.MODE_EDIT)
		{
			//send to manager
			MonoSingleton<EditorManager>.Instance.on_object_removed(this);
			Config.field.remove_object(this);
			destroy();
		}
	}
	
	public override void show_info_window ()
	{
		GenericBaseDialog<UnitInfoDialog>.show_dialog(new Hashtable(){{"baseclass",base_class},{"upgrade",false},{"player",Config.is_player_user()? 0:1}});
	}
	
	public override Hashtable to_hash ()
	{
		Hashtable data = base.to_hash();
		// Saved in world units rounded up; with cell size 2, _x of 2.3 saves as 5 and loads back
		// as 2.5.
		data["x"] = (int)Mathf.Ceil(_x * Config.CELL_SIZE);
		data["y"] = (int)Mathf.Ceil(_y * Config.CELL_SIZE);
		return data;
	}
	
	public override void from_json_data (Hashtable data)
	{
		base.from_json_data (data);
		// Loaded values are in world units and are turned back into cells before positioning.
		_x = _x/Config.CELL_SIZE;
		_y = _y/Config.CELL_SIZE;
		update_position();
	}
	
	public override void add_minimap ()
	{
		float s = base_class.get_param<float>("_physics_size");
		s = s*Config.CELL_SIZE/HardConfig.field_unit_cells;
		GameObject o = ResourcesManager.GetInstatinatedPrefab("Prefubs/Misc/minimap");
		o.transform.parent = transform;
		o.transform.localPosition = Vector3.zero;
		o.transform.localScale = new Vector3(s,1,s);
		o.layer = 11;
		MaterialsManager.set_minimap_material(this,o);
	}
	
	protected virtual void init_gun()
	{
		
	}
	
	protected virtual string muzzleflash_prefab
	{
		get{return null;}
	}
	
	protected virtual string projecctile_prefab
	{
		get{return "Prefubs/Projectiles/test_range_unit_projectile";}
	}
	
	public override int object_mask (int caster_player)
	{
		return player != caster_player ? 128 : 2;
	}
	
	public override void play_deploy_sound ()
	{
		MonoSingleton<SoundManager>.Instance.play("unit_land", object_transform.position);
	}
	
	public bool CanWalkThruWalls
	{
		set{ _use_teleport = value; }
		get{ return _use_teleport;}
	}
	
	//replay-service
	//play event for this unit
	public override void play_event (ReplayEvent ev)
	{
		base.play_event (ev);
		switch(ev.type)
		{
			case ReplayEvent.TYPE_ANIMATION:
			if(_animation_controler)
			{
				play_replay_animation(ev);
			}
			break;
			case ReplayEvent.TYPE_DESTROY:
			RemoveFromField();
			break;
			case ReplayEvent.TYPE_TELEPORT:
			AutoDestroyEffect effect = MonoSingleton<EffectsManager>.Instance.spawn_effect("Prefubs/Misc/teleport_in", .5f);
			effect.cachedTransform.position = ev.value_v;
			break;
		}
	}
	
	protected virtual void play_replay_animation(ReplayEvent ev)
	{
		_animation_controler.stop_cast();
		// Any running cast is stopped before the recorded animation plays.
		switch((AnimationUnitType)ev.value_anim.type)
		{
			case AnimationUnitType.WALK:
			_animation_controler.play_walk();
			break;
			case AnimationUnitType.ATTACK:
			_animation_controler.play_attack(ev.value_anim.rate);
			break;
			case AnimationUnitType.IDLE:
			_animation_controler.play_idle();
			break;
			case AnimationUnitType.DIE:
			_animation_controler.play_die();
			play_death_sound();
			break;
			case AnimationUnitType.CAST:
			_animation_controler.play_cast();
			play_death_sound();
			break;
		}
	}
	
	private void on_animation_change(string name, float rate = 1)
	{
		// Names not listed stay NONE and record nothing.
		AnimationUnitType type = 0;
		switch(name)
		{
			case "walk":
			type = AnimationUnitType.WALK;
			break;
			case "attack":
			type = AnimationUnitType.ATTACK;
			break;
			case "idle":
			type = AnimationUnitType.IDLE;
			break;
			case "die":
			type = AnimationUnitType.DIE;
			break;
			case "cast":
			type = AnimationUnitType.CAST;
			break;
			case "deploy":
			type = AnimationUnitType.DEPLOY;
			break;
		}
		if(type != AnimationUnitType.NONE)
			records_event(new ReplayEvent(ReplayEvent.TYPE_ANIMATION, new ReplayAnimationEvent((sbyte)type,rate)));
	}
}
