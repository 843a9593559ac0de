/*
 * Keeps a tutorial pointer arrow on a chosen target transform, offset by a margin and rotated,
 * either by following a GUI target directly or by projecting a world target through the main
 * camera into GUI-local coordinates. set_target decides the mode, parents the arrow and places it
 * once, and Update then keeps it in place each frame. Update also counts down an optional
 * auto-hide timer, shows the sprite only while the target is active, and deactivates the arrow
 * when the target is gone.
 */
using UnityEngine;

public class TutorialArrow : MonoBehaviour
{
	[HideInInspector]
	public Transform cached_transform;

	public GameObject sprite;

	private Transform _cur_target;

	private float _margin_x;

	private float _margin_y;

	/// <summary>
	/// Countdown in seconds, read only while is_autohide is set.
	/// </summary>
	private float hide_timer = -1f;

	/// <summary>
	/// True when the target sits on a different layer from the arrow, which is taken to mean a
	/// world (field) object that must be projected through the camera.
	/// </summary>
	private bool _is_field_coords;

	private bool is_autohide;

	private TooltipTarget tooltipComponent;

	public void Start()
	{
		cached_transform = transform;
	}

	public void show()
	{
		gameObject.SetActive(true);
	}

	public void hide()
	{
		gameObject.SetActive(false);
	}

	public void Update()
	{
		if (_cur_target != null)
		{
			update_position();
			// While the arrow points at a target with a tooltip, that target's open tooltip is
			// closed every frame so it cannot cover the arrow (no tooltip exists before the first
			// one is shown).
			if ((bool)tooltipComponent && (bool)Tooltip.Instance && Tooltip.Instance.Target == tooltipComponent && Tooltip.Instance.gameObject.activeSelf)
			{
				Tooltip.hide();
			}
		}
		if (is_autohide)
		{
			hide_timer -= Time.deltaTime;
			if (hide_timer < 0f)
			{
				is_autohide = false;
				gameObject.SetActive(false);
			}
		}
		// A destroyed or cleared target turns the whole arrow off.
		if (_cur_target == null)
		{
			gameObject.SetActive(false);
		}
		else if (_cur_target.gameObject.activeInHierarchy != sprite.activeSelf)
		{
			// Only the sprite child follows the target's visibility, so Update keeps running and
			// the sprite comes back when the target is reactivated.
			sprite.SetActive(_cur_target.gameObject.activeInHierarchy);
		}
	}

	private void update_position()
	{
		if (_is_field_coords)
		{
			// Screen pixels are shifted so the screen centre becomes the origin: on a 1920x1080
			// screen a target at (1200, 300) becomes (240, -240), then is multiplied by the GUI
			// scale. The halves use integer division.
			Vector3 vector = Camera.main.WorldToScreenPoint(_cur_target.position);
			vector.x -= (float)(Screen.width / 2);
			vector.y = (float)(-Screen.height / 2) + vector.y;
			vector.z = 0f;
			cached_transform.localPosition = vector * Config.gui_manager.current_scale;
		}
		else
		{
			Vector3 position = _cur_target.position;
			position.z = cached_transform.position.z;
			cached_transform.position = position;
		}
		// The margin is added in local space after either mode has placed the arrow.
		Vector3 localPosition = cached_transform.localPosition;
		localPosition.x += _margin_x;
		localPosition.y += _margin_y;
		cached_transform.localPosition = localPosition;
	}

	public void set_target(Transform target, float margin_x, float margin_y, float rot, float hide_time = -1f, bool attach_to_object = false)
	{
		_is_field_coords = target.gameObject.layer != base.gameObject.layer;
		// Reassigned here so set_target works even when it runs before Start.
		cached_transform = transform;
		if (attach_to_object)
		{
			// A field target moves with the camera, so parenting to it would give wrong GUI
			// coordinates.
			if (_is_field_coords)
			{
				throw new System.Exception("Can't attack arrow to field object");
			}
			cached_transform.parent = target;
		}
		else
		{
			cached_transform.parent = Config.gui_manager.tutorial_arrow_container;
		}
		_cur_target = target;
		_margin_x = margin_x;
		_margin_y = margin_y;
		// Positions the arrow right away so it does not show at its old spot for a frame.
		update_position();
		tooltipComponent = _cur_target.GetComponent<TooltipTarget>();
		cached_transform.localRotation = Quaternion.Euler(0f, 0f, rot);
		// Any value above -1 starts the timer; 0 hides the arrow on the next Update, and the
		// default -1 disables auto-hide.
		if (hide_time > -1f)
		{
			is_autohide = true;
			hide_timer = hide_time;
		}
		else
		{
			is_autohide = false;
		}
	}
}
