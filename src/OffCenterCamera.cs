using UnityEngine;

/// <summary>
/// Moves the 3D GUI camera's view centre to Center (GUI units from the screen centre), so a model
/// shown beside a dialog is seen head-on instead of from the side.
/// </summary>
public class OffCenterCamera : MonoBehaviour
{
	private Vector2 _center;
	private Camera _camera;

	public Vector2 Center
	{
		get { return _center; }
	}

	public void set_center(float w, float h)
	{
		_center = new Vector2(w, h);
		LateUpdate();
	}

	public void LateUpdate()
	{
		if (_camera == null)
			_camera = GetComponent<Camera>();

		float near = _camera.nearClipPlane;
		float far = _camera.farClipPlane;
		float half_fov = _camera.fieldOfView * 0.5f * Mathf.Deg2Rad;
		float f = Mathf.Cos(half_fov) / Mathf.Sin(half_fov);
		// The centre in normalized screen units (-1..1 across the screen).
		float dx = 2f * _center.x / Config.gui_manager.current_scale / Screen.width;
		float dy = 2f * _center.y / Config.gui_manager.current_scale / Screen.height;

		Matrix4x4 m = Matrix4x4.zero;
		m[0, 0] = f / _camera.aspect;
		m[0, 2] = -dx;
		m[1, 1] = f;
		m[1, 2] = -dy;
		m[2, 2] = -(far + near) / (far - near);
		m[2, 3] = -2f * far * near / (far - near);
		m[3, 2] = -1f;
		_camera.projectionMatrix = m;
	}
}
