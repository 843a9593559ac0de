/*
 * Waits out an initial delay, then each frame overwrites the scroll view's momentum with a scaled
 * constant, keeping it scrolling.
 */
using UnityEngine;

public class PanelAutoScroll : MonoBehaviour
{
	public UIScrollView scroll_view;
	public Vector2 scrollValue;
	public float delay;

	private void Start ()
	{

	}

	

	private void Update ()
	{
		if (this.delay > 0f) {
			this.delay -= Time.deltaTime;
			return;
		}
		this.scroll_view.currentMomentum = (Vector3)(0.01f * this.scroll_view.momentumAmount * this.scrollValue);
	}
}
