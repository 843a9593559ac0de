/*
 * Worker unit that walks to its target building and plays its attack animation there as building
 * work. Setting target caches the target's position, width and height, which process_move uses to
 * decide arrival. A worker that arrives while is_working is false is deactivated and removed from
 * the stage.
 */
using System;
using Pathfinding;
using UnityEngine;


public class WorkerBase : UnitBase {
	private Vector3 _end_path = Vector3.zero;
	private ObjectBase _target;
	public bool is_working = true;
	private int _target_width;
	private int _target_height;
	public bool is_added_to_stage;
	/// <summary>
	/// Stops, snaps onto the target's grid position and starts the work animation; target must be
	/// set.
	/// </summary>
	public void startBuilding() {
		stop(true);
		set_position(target.x, target.y);
		transform.Rotate(new Vector3(0, target.y));
		start_attack_animation();
	}
	
	public bool is_in_way;
	
	public ObjectBase target {
		get {
			return _target;
		}
		set {
			if (value == null) {
				_end_path = Vector3.zero;
				_target_width = 0;
				_target_height = 0;
			} else {
				_end_path = value.transform.position;
				_target_width = value.width;
				_target_height = value.height;
			}
			_target = value;
		}
	}
	
	protected override void process_move() {
		base.process_move();
		if (is_dead || _current_waypoint == 0 || !is_in_way)
			return;
		// Movement restarts when there is no path and more than 6 units remain after subtracting
		// both the target's width and its height.
		if (_path == null && (transform.position - _end_path).magnitude - _target_width > 6f && (transform.position - _end_path).magnitude - _target_height > 6f) {
			StartMoving();
			return;
		}
		// The worker arrives when the waypoints run out or either measure drops below 6. At 10
		// units with width 3 and height 5, the height measure is 5, so it stops.
		if ((_path != null && _current_waypoint > _path.vectorPath.Count) || (transform.position - _end_path).magnitude - _target_width < 6f || (transform.position - _end_path).magnitude - _target_height < 6f) {
			stop(true);
			is_in_way = false;
			start_attack_animation();
			if (!is_working) {
				deactivate();
				WorkerManager.RemoveWorkerFromStage(this);
			}
		}
	}
	
	protected override bool is_fake {
		get {
			return true;
		}
	}
	
	public void StartMoving() {
		is_in_way = true;
		go_to (_target, false);
	}
	
	protected override void add_ai() {
		_ai = new WorkerAI(this);
		_use_teleport = true;
	}
	
	public override bool execute_tool() {
		return false;
	}
	
	public override bool execute_view_tool() {
		return false;
	}
}
