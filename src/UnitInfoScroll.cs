/*
 * Turns a press-and-drag on this object into horizontal scroll deltas sent to on_scroll each
 * frame, and calls on_end_scroll when the press is released.
 */
using UnityEngine;

public class UnitInfoScroll : MonoBehaviour
{
	private bool pressed;

	private Vector3 last_pos;

	public ScrollDelegate on_scroll;

	public SimpleDelegate on_end_scroll;

	private void OnPress(bool isPressed)
	{
		if (pressed && !isPressed && on_end_scroll != null)
		{
			on_end_scroll();
		}
		pressed = isPressed;
		// Resetting here makes the first delta after a press start from the press point.
		last_pos = Input.mousePosition;
	}

	private void Update()
	{
		if (pressed)
		{
			if (on_scroll != null)
			{
				// The delta is old minus new x, so dragging left gives a positive value.
				on_scroll((last_pos - Input.mousePosition).x);
			}
			last_pos = Input.mousePosition;
		}
	}
}
