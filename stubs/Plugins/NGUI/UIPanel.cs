// Stand-in for the NGUI UI plug-in: UIPanel (depth, alpha and clip region of a group of widgets), UIRoot, UIAnchor, UIDrawCall.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
	float mAlpha = 1f;
	int mDepth;
	Vector4 mClip;
	public Vector2 clipOffset;

	public override float alpha { get { return mAlpha; } set { float a = Mathf.Clamp01(value); if (mAlpha != a) { mAlpha = a; Invalidate(true); } } }
	public int depth { get { return mDepth; } set { if (mDepth != value) { mDepth = value; Invalidate(true); } } }

	// Clip centre and size in the panel's space; a zero size clips nothing.
	public Vector4 baseClipRegion { get { return mClip; } set { mClip = value; Invalidate(true); } }
	public bool hasClipping { get { return mClip.z > 0f && mClip.w > 0f; } }

	public Vector4 finalClipRegion
	{
		get {
			Vector2 size = GetViewSize();
			return new Vector4(mClip.x + clipOffset.x, mClip.y + clipOffset.y, size.x, size.y);
		}
	}

	// The clip size, or the screen in UI pixels when nothing is clipped.
	public Vector2 GetViewSize()
	{
		if (hasClipping) return new Vector2(mClip.z, mClip.w);
		float h = Mathf.Max(1, Screen.height);
		UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
		float scale = root != null ? root.activeHeight / h : 1f;
		return new Vector2(Screen.width * scale, h * scale);
	}

	// Whether any part of the widget lies inside the clip region.
	public bool IsVisible(UIWidget w)
	{
		if (w == null || !hasClipping) return true;
		Vector2 lo, hi;
		w.GetLocalRect(out lo, out hi);
		Transform t = cachedTransform;
		Vector3 a = t.InverseTransformPoint(w.cachedTransform.TransformPoint(lo));
		Vector3 b = t.InverseTransformPoint(w.cachedTransform.TransformPoint(hi));
		Vector4 c = finalClipRegion;
		float hx = c.z * 0.5f, hy = c.w * 0.5f;
		return Mathf.Max(a.x, b.x) >= c.x - hx && Mathf.Min(a.x, b.x) <= c.x + hx && Mathf.Max(a.y, b.y) >= c.y - hy && Mathf.Min(a.y, b.y) <= c.y + hy;
	}

	// Puts the panels below this one above it, in their old order.
	public void fix_children_panels()
	{
		List<UIPanel> list = new List<UIPanel>(GetComponentsInChildren<UIPanel>(true));
		list.Remove(this);
		list.Sort((x, y) => x.mDepth.CompareTo(y.mDepth));
		for (int i = 0; i < list.Count; i++) list[i].depth = mDepth + 1 + i;
	}

	internal override void GetLocalRect(out Vector2 min, out Vector2 max)
	{
		Vector4 c = finalClipRegion;
		min = new Vector2(c.x - c.z * 0.5f, c.y - c.w * 0.5f);
		max = new Vector2(c.x + c.z * 0.5f, c.y + c.w * 0.5f);
	}

	// The clip region's bottom and top follow the anchors.
	protected override void SetVerticalEdges(float bottom, float top)
	{
		Transform t = cachedTransform;
		float sy = t.localScale.y != 0f ? t.localScale.y : 1f;
		float lo = (bottom - t.localPosition.y) / sy, hi = (top - t.localPosition.y) / sy;
		Vector2 size = GetViewSize();
		baseClipRegion = new Vector4(mClip.x, (lo + hi) * 0.5f - clipOffset.y, size.x, Mathf.Max(2f, hi - lo));
	}
}

// Scales the UI so that activeHeight UI pixels fill the screen's height.
public class UIRoot : MonoBehaviour
{
	public enum Scaling { PixelPerfect, FixedSize, FixedSizeOnMobiles }

	public Scaling scalingStyle = Scaling.PixelPerfect;
	public int manualHeight = 720;

	// This is the mobile (Android) build, so FixedSizeOnMobiles keeps manualHeight.
	public int activeHeight { get { return scalingStyle == Scaling.PixelPerfect ? Mathf.Max(2, Screen.height) : Mathf.Max(2, manualHeight); } }

	void Update()
	{
		float s = 2f / activeHeight;
		transform.localScale = new Vector3(s, s, s);
	}
}

public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }
}

// Nothing is drawn here, so there are no draw calls to release.
public class UIDrawCall : MonoBehaviour
{
	public static void ReleaseAll() { }
	public static void ReleaseInactive() { }
}
