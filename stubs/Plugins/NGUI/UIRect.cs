// Stand-in for the NGUI UI plug-in: UIRect, the base of widgets and panels, with its top and bottom anchors.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	// An edge follows a point of the target: relative 0 its bottom, 1 its top, plus absolute pixels.
	[System.Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }
	}

	public AnchorPoint topAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	GameObject mGo;
	Transform mTrans;

	public GameObject cachedGameObject { get { if (mGo == null) mGo = gameObject; return mGo; } }
	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }
	public abstract float alpha { get; set; }

	// The rectangle in the object's own space.
	internal abstract void GetLocalRect(out Vector2 min, out Vector2 max);
	// Moves the bottom and top edges to these heights in the parent's space.
	protected abstract void SetVerticalEdges(float bottom, float top);

	// Marks the widgets here (and below) to be drawn again.
	public void Invalidate(bool includeChildren)
	{
		foreach (UIWidget w in includeChildren ? GetComponentsInChildren<UIWidget>(true) : GetComponents<UIWidget>()) w.MarkAsChanged();
	}

	public void ParentHasChanged() { Invalidate(true); }

	public void ResetAnchors() { UpdateAnchors(); }

	public void UpdateAnchors()
	{
		if (topAnchor.target == null && bottomAnchor.target == null) return;
		Vector2 lo, hi;
		GetLocalRect(out lo, out hi);
		float bottom = EdgeInParent(lo.y), top = EdgeInParent(hi.y);
		if (bottomAnchor.target != null) bottom = AnchorInParent(bottomAnchor);
		if (topAnchor.target != null) top = AnchorInParent(topAnchor);
		SetVerticalEdges(bottom, top);
	}

	float EdgeInParent(float y)
	{
		Transform t = cachedTransform;
		return t.localPosition.y + y * t.localScale.y;
	}

	float AnchorInParent(AnchorPoint a)
	{
		Transform t = a.target;
		UIRect[] rects = t.GetComponents<UIRect>();
		float y = 0f;
		if (rects.Length > 0) {
			Vector2 lo, hi;
			rects[0].GetLocalRect(out lo, out hi);
			y = Mathf.Lerp(lo.y, hi.y, a.relative);
		}
		Vector3 w = t.TransformPoint(new Vector3(0f, y, 0f));
		Transform p = cachedTransform.parent;
		return (p != null ? p.InverseTransformPoint(w).y : w.y) + a.absolute;
	}

	protected virtual void Update() { UpdateAnchors(); }
}
