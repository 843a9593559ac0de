using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One field camera of CameraManager. It looks at a focus point on the ground (y = 0) from the
/// distance the zoom gives: zoom 0 is CAMERA_MIN_ZOOM (closest), 1 is CAMERA_MAX_ZOOM. In the move
/// calls a target y above 0 is the zoom to reach.
/// </summary>
public class CameraController : MonoBehaviour
{
	public string camera_name;
	public bool dragging;

	// Screen pixels the pointer must travel before a press becomes a drag.
	private const float DRAG_PIXELS = 8f;
	private static Plane FIELD_PLANE = new Plane(Vector3.up, Vector3.zero);

	private Camera _camera;
	private Vector3 _focus;
	private float _zoom;
	private Bounds _bounds;
	private bool _has_bounds;

	private List<Vector3> _moves = new List<Vector3>();
	private List<float> _move_times = new List<float>();
	private Vector3 _move_from;
	private float _zoom_from;
	private float _move_elapsed;

	private float _shake;
	private float _shake_decay;
	private float _shake_speed;

	private bool _grabbing;
	private Vector3 _press_pos;
	private Vector3 _grab_point;

	void Awake()
	{
		_camera = GetComponentInChildren<Camera>();
		transform.rotation = Config.CAMERA_HOLDER_DEFAULT_ROTATION;
		_focus = new Vector3(Config.CAMERA_HOLDER_DEFAULT_POSITION.x, 0, Config.CAMERA_HOLDER_DEFAULT_POSITION.z);
		reset_zoom();
		if (Config.field_camera == null) Config.field_camera = this;
		apply();
	}

	public float zoom
	{
		get { return _zoom; }
		set { _zoom = Mathf.Clamp01(value); }
	}

	public void reset_zoom()
	{
		zoom = Mathf.InverseLerp(Config.CAMERA_MIN_ZOOM, Config.CAMERA_MAX_ZOOM, Config.CAMERA_DEFAULT_ZOOM);
	}

	public void activate(Bounds bounds)
	{
		gameObject.SetActive(true);
		_bounds = bounds;
		_has_bounds = true;
		Config.field_camera = this;
		toggle_cam(true);
		apply();
	}

	public void deactivate()
	{
		gameObject.SetActive(false);
	}

	public void toggle_cam(bool enabled)
	{
		if (_camera != null) _camera.enabled = enabled;
	}

	public void instatn_move(Vector3 target)
	{
		_moves.Clear();
		_move_times.Clear();
		_focus = new Vector3(target.x, 0, target.z);
		if (target.y > 0) zoom = target.y;
		apply();
	}

	public void animate_move(Vector3 target, float time)
	{
		_moves.Clear();
		_move_times.Clear();
		animate_move_as_sequence(target, time);
	}

	/// <summary>
	/// Starts after the moves already queued.
	/// </summary>
	public void animate_move_as_sequence(Vector3 target, float time)
	{
		if (_moves.Count == 0) start_move();
		_moves.Add(target);
		_move_times.Add(Mathf.Max(time, 0.01f));
	}

	private void start_move()
	{
		_move_from = _focus;
		_zoom_from = _zoom;
		_move_elapsed = 0;
	}

	/// <summary>
	/// Strength in world units, lost by decay * speed each frame.
	/// </summary>
	public void shake(float strength, float decay, float speed)
	{
		_shake = Mathf.Max(_shake, strength);
		_shake_decay = decay;
		_shake_speed = speed;
	}

	/// <summary>
	/// Per frame while the player may move the camera: a press stops a running move.
	/// </summary>
	public void process_camera()
	{
		if (Input.GetMouseButtonDown(0))
		{
			_moves.Clear();
			_move_times.Clear();
		}
	}

	/// <summary>
	/// Keeps the ground point grabbed at the press under the pointer while it moves.
	/// </summary>
	public void process_drag(Vector3 hit_point)
	{
		if (Input.GetMouseButtonDown(0))
		{
			_press_pos = Input.mousePosition;
			_grab_point = ray_on_plane(_press_pos, FIELD_PLANE);
			_grabbing = true;
			return;
		}
		if (!_grabbing || !Input.GetMouseButton(0))
		{
			_grabbing = false;
			dragging = false;
			return;
		}
		if (!dragging && (Input.mousePosition - _press_pos).magnitude < DRAG_PIXELS) return;
		dragging = true;
		_focus += _grab_point - ray_on_plane(Input.mousePosition, FIELD_PLANE);
		apply();
	}

	public Vector3 ray_on_plane(Vector3 screen_pos, Plane plane)
	{
		Ray ray = _camera.ScreenPointToRay(screen_pos);
		float distance;
		plane.Raycast(ray, out distance);
		return ray.GetPoint(distance);
	}

	public bool ray_to_field(out RaycastHit hit)
	{
		Ray ray = _camera.ScreenPointToRay(Input.mousePosition);
		return Physics.Raycast(ray, out hit, 1000f, 1 << Config.FIELD_LAYER);
	}

	void Update()
	{
		if (_moves.Count > 0)
		{
			_move_elapsed += Time.deltaTime;
			float t = Mathf.Clamp01(_move_elapsed / _move_times[0]);
			float s = t * t * (3f - 2f * t);
			Vector3 target = _moves[0];
			_focus = Vector3.Lerp(_move_from, new Vector3(target.x, 0, target.z), s);
			if (target.y > 0) zoom = Mathf.Lerp(_zoom_from, target.y, s);
			if (t >= 1f)
			{
				_moves.RemoveAt(0);
				_move_times.RemoveAt(0);
				start_move();
			}
		}
		if (_shake > 0) _shake = Mathf.Max(0, _shake - _shake_decay * _shake_speed);
	}

	void LateUpdate()
	{
		apply();
	}

	private void apply()
	{
		if (_has_bounds)
		{
			_focus.x = Mathf.Clamp(_focus.x, _bounds.min.x, _bounds.max.x);
			_focus.z = Mathf.Clamp(_focus.z, _bounds.min.z, _bounds.max.z);
		}
		float distance = -Mathf.Lerp(Config.CAMERA_MIN_ZOOM, Config.CAMERA_MAX_ZOOM, _zoom);
		Vector3 offset = Vector3.zero;
		if (_shake > 0)
		{
			Vector2 r = Random.insideUnitCircle * _shake;
			offset = new Vector3(r.x, 0, r.y);
		}
		transform.position = _focus - transform.rotation * Vector3.forward * distance + offset;
	}
}
