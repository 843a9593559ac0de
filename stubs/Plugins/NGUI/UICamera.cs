// Stand-in for the NGUI UI plug-in: UICamera (delivers the host's clicks to UI objects, keeps the current touch).
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public GameObject current;
	}

	static readonly List<UICamera> list = new List<UICamera>();
	public static UICamera current;
	public static MouseOrTouch currentTouch;
	public static GameObject hoveredObject;
	public static GameObject fallThrough;
	public static RaycastHit lastHit;
	public static Vector2 lastTouchPosition;

	public float touchDragThreshold = 40f;
	public float touchClickThreshold = 40f;
	Camera mCam;

	public Camera cachedCamera
	{
		get {
			if (mCam == null) mCam = GetComponent<Camera>();
			if (mCam == null) mCam = gameObject.AddComponent<Camera>();
			return mCam;
		}
	}

	public static Camera currentCamera { get { return current != null ? current.cachedCamera : mainCamera; } }
	public static Camera mainCamera { get { UICamera c = First(); return c != null ? c.cachedCamera : null; } }

	// The camera is set up as NGUI's UI camera: orthographic, one unit up from the centre (UIRoot scales the UI to it).
	void Awake()
	{
		list.Add(this);
		if (current == null) current = this;
		cachedCamera.orthographic = true;
		cachedCamera.orthographicSize = 1f;
	}

	void OnDestroy() { list.Remove(this); if (current == this) current = First(); }

	static UICamera First()
	{
		list.RemoveAll(c => c == null);
		foreach (UICamera c in list)
			if (c.enabled && c.gameObject.activeInHierarchy) return c;
		return list.Count > 0 ? list[0] : null;
	}

	// Host-facing: a tap on go as NGUI delivers it (press, release, click); a disabled collider or UIButton
	// keeps the click away, and a null go sends it to fallThrough.
	public static void HostClick(GameObject go)
	{
		if (go == null) go = fallThrough;
		if (go == null) return;
		Collider[] col = go.GetComponents<Collider>();
		if (col.Length > 0 && !col[0].enabled) return;
		UIButton[] buttons = go.GetComponents<UIButton>();
		if (buttons.Length > 0 && !buttons[0].isEnabled) return;
		UICamera cam = First();
		if (cam != null) current = cam;
		Camera c = currentCamera;
		Vector2 pos = c != null ? (Vector2)c.WorldToScreenPoint(go.transform.position) : (Vector2)Input.mousePosition;
		currentTouch = new MouseOrTouch { pos = pos, current = go };
		hoveredObject = go;
		lastTouchPosition = pos;
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		currentTouch = null;
	}
}
