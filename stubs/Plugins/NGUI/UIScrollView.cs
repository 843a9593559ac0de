// Stand-in for the NGUI UI plug-in: UIScrollView (moves its panel's content under the clip region) and UIDragScrollView.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public UIProgressBar horizontalScrollBar;
	public float momentumAmount = 35f;
	public System.Action onPositionUpdated;
	UIPanel mPanel;
	Vector3 mMomentum;
	bool mIgnoreBar;

	public UIPanel panel { get { if (mPanel == null) { mPanel = GetComponent<UIPanel>(); if (mPanel == null) mPanel = gameObject.AddComponent<UIPanel>(); } return mPanel; } }
	public Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); } }
	public Vector3 currentMomentum { get { return mMomentum; } set { mMomentum = value; } }
	public bool shouldMoveHorizontally { get { return Mathf.RoundToInt(bounds.size.x - panel.GetViewSize().x) > 0; } }
	bool shouldMoveVertically { get { return Mathf.RoundToInt(bounds.size.y - panel.GetViewSize().y) > 0; } }

	// The bar drives the view; a scene without one gets a blank bar.
	void Awake()
	{
		if (horizontalScrollBar == null) {
			GameObject go = NGUITools.AddChild(gameObject);
			go.name = "horizontalScrollBar";
			horizontalScrollBar = go.AddComponent<UIScrollBar>();
		}
	}

	void Start()
	{
		EventDelegate.Add(horizontalScrollBar.onChange, OnScrollBar);
		UpdateScrollbars(true);
	}

	void OnScrollBar()
	{
		if (mIgnoreBar) return;
		mIgnoreBar = true;
		SetDragAmount(horizontalScrollBar.value, 0f, false);
		mIgnoreBar = false;
	}

	// Shows the part of the content at (x, y): 0 its left/top edge, 1 its right/bottom edge.
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		Bounds b = bounds;
		if (b.min.x == b.max.x || b.min.y == b.max.y) return;
		Vector4 clip = panel.finalClipRegion;
		float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
		float ox = Mathf.Lerp(b.min.x + hx, b.max.x - hx, x);
		float oy = Mathf.Lerp(b.max.y - hy, b.min.y + hy, y);
		Vector3 move = new Vector3(shouldMoveHorizontally ? clip.x - ox : 0f, shouldMoveVertically ? clip.y - oy : 0f, 0f);
		Move(move);
		if (updateScrollbars) UpdateScrollbars(false);
	}

	public void ResetPosition() { ResetPosition(false); }

	// force: also while the view is inactive.
	public void ResetPosition(bool force)
	{
		if (force || gameObject.activeInHierarchy) SetDragAmount(0f, 0f, true);
	}

	public void MoveRelative(Vector3 relative)
	{
		Move(relative);
		UpdateScrollbars(false);
	}

	// The panel moves by the offset and its clip region back, so the content slides under the clip.
	void Move(Vector3 relative)
	{
		if (relative.x == 0f && relative.y == 0f) return;
		transform.localPosition += new Vector3(relative.x, relative.y, 0f);
		panel.clipOffset -= new Vector2(relative.x, relative.y);
		if (onPositionUpdated != null) onPositionUpdated();
	}

	// Brings the content back inside the clip region at once; true when it had to move.
	public bool RestrictWithinBounds(bool instant)
	{
		Bounds b = bounds;
		Vector4 c = panel.finalClipRegion;
		Vector2 min = new Vector2(c.x - c.z * 0.5f, c.y - c.w * 0.5f), max = new Vector2(c.x + c.z * 0.5f, c.y + c.w * 0.5f);
		Vector3 off = Vector3.zero;
		if (shouldMoveHorizontally) off.x = Constrain(b.min.x, b.max.x, min.x, max.x);
		if (shouldMoveVertically) off.y = Constrain(b.min.y, b.max.y, min.y, max.y);
		if (off.sqrMagnitude <= 0.1f) return false;
		MoveRelative(off);
		mMomentum = Vector3.zero;
		return true;
	}

	static float Constrain(float lo, float hi, float areaLo, float areaHi)
	{
		float extra = (hi - lo) - (areaHi - areaLo);
		if (extra > 0f) { areaLo -= extra; areaHi += extra; }
		float off = 0f;
		if (lo < areaLo) off += areaLo - lo;
		if (hi > areaHi) off -= hi - areaHi;
		return off;
	}

	// Moves happen at once here, so no spring is left running.
	public void DisableSpring() { }

	// The bar's value is the shown part's place along the content (real_value unclamped).
	public void UpdateScrollbars(bool recalculateBounds)
	{
		if (horizontalScrollBar == null) return;
		Bounds b = bounds;
		Vector4 c = panel.finalClipRegion;
		float over = b.size.x - c.z;
		float v = over > 0f ? (c.x - c.z * 0.5f - b.min.x) / over : 0f;
		mIgnoreBar = true;
		horizontalScrollBar.value = v;
		horizontalScrollBar.real_value = v;
		mIgnoreBar = false;
	}

	// Momentum (world units) carries the content on and dies down, as NGUI's spring dampening.
	void LateUpdate()
	{
		if (mMomentum.magnitude <= 0.0001f) { mMomentum = Vector3.zero; return; }
		float dt = Mathf.Min(Time.deltaTime, 1f);
		float damp = 1f - 9f * 0.001f;
		float total = Mathf.Pow(damp, Mathf.RoundToInt(dt * 1000f));
		Vector3 offset = mMomentum * ((total - 1f) / (float)System.Math.Log(damp)) * 0.06f;
		mMomentum = mMomentum * total;
		Transform t = transform;
		MoveRelative(t.InverseTransformPoint(offset) - t.InverseTransformPoint(Vector3.zero));
		if (panel.hasClipping) RestrictWithinBounds(false);
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
	public System.Action OnScrollViewFound;
	public bool pressed;

	void Start()
	{
		if (scrollView != null) return;
		scrollView = NGUITools.FindInParents<UIScrollView>(transform);
		if (scrollView != null && OnScrollViewFound != null) OnScrollViewFound();
	}

	void OnPress(bool isPressed) { pressed = isPressed && scrollView != null && enabled; }

	public void releasePress() { pressed = false; }
}
