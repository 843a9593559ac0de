// Stand-in for the NGUI UI plug-in: UIWidget (colour, size, depth, pivot of a drawn element) and UIWidgetContainer.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
	public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

	public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
	public bool autoResizeBoxCollider;
	Color mColor = Color.white;
	Pivot mPivot = Pivot.Center;
	int mWidth = 100, mHeight = 100, mDepth;
	float mAspect = 1f;
	Texture mTexture;
	protected bool mChanged = true;

	public Color color { get { return mColor; } set { if (mColor != value) { mColor = value; MarkAsChanged(); } } }
	public override float alpha { get { return mColor.a; } set { Color c = mColor; c.a = value; color = c; } }
	public int depth { get { return mDepth; } set { if (mDepth != value) { mDepth = value; MarkAsChanged(); } } }
	public virtual Texture mainTexture { get { return mTexture; } set { if (mTexture != value) { mTexture = value; MarkAsChanged(); } } }

	// With the aspect kept by height, the width follows it and can't be set (and the other way round).
	public int width { get { return mWidth; } set { if (keepAspectRatio != AspectRatioSource.BasedOnHeight) SetDimensions(value, mHeight); } }
	public int height { get { return mHeight; } set { if (keepAspectRatio != AspectRatioSource.BasedOnWidth) SetDimensions(mWidth, value); } }
	public Vector2 dimension { get { return new Vector2(mWidth, mHeight); } set { width = Mathf.RoundToInt(value.x); height = Mathf.RoundToInt(value.y); } }

	// Changing the pivot keeps the widget where it is on screen.
	public Pivot pivot
	{
		get { return mPivot; }
		set {
			if (mPivot == value) return;
			Vector2 before = NGUIMath.GetPivotOffset(mPivot), after = NGUIMath.GetPivotOffset(value);
			mPivot = value;
			Transform t = cachedTransform;
			Vector3 s = t.localScale;
			t.localPosition += new Vector3((after.x - before.x) * mWidth * s.x, (after.y - before.y) * mHeight * s.y, 0f);
			MarkAsChanged();
		}
	}

	void SetDimensions(int w, int h)
	{
		w = Mathf.Max(2, w);
		h = Mathf.Max(2, h);
		if (w == mWidth && h == mHeight) return;
		mWidth = w;
		mHeight = h;
		if (keepAspectRatio == AspectRatioSource.BasedOnWidth) mHeight = Mathf.Max(2, Mathf.RoundToInt(mWidth / mAspect));
		else if (keepAspectRatio == AspectRatioSource.BasedOnHeight) mWidth = Mathf.Max(2, Mathf.RoundToInt(mHeight * mAspect));
		else mAspect = mWidth / (float)mHeight;
		if (autoResizeBoxCollider) ResizeCollider();
		MarkAsChanged();
	}

	// New width (or height) with the shape kept.
	public void scale_reliative_width(float w)
	{
		AspectRatioSource keep = keepAspectRatio;
		keepAspectRatio = AspectRatioSource.Free;
		SetDimensions(Mathf.RoundToInt(w), Mathf.RoundToInt(w * mHeight / mWidth));
		keepAspectRatio = keep;
	}

	public void scale_reliative_height(float h)
	{
		AspectRatioSource keep = keepAspectRatio;
		keepAspectRatio = AspectRatioSource.Free;
		SetDimensions(Mathf.RoundToInt(h * mWidth / mHeight), Mathf.RoundToInt(h));
		keepAspectRatio = keep;
	}

	// Places the rectangle with its bottom left corner at (x, y) in the parent's space.
	public void SetRect(float x, float y, float w, float h)
	{
		Vector2 po = NGUIMath.GetPivotOffset(mPivot);
		Transform t = cachedTransform;
		t.localPosition = new Vector3(Mathf.Round(x + po.x * w), Mathf.Round(y + po.y * h), t.localPosition.z);
		width = Mathf.RoundToInt(w);
		height = Mathf.RoundToInt(h);
	}

	public void MarkAsChanged() { mChanged = true; }

	public virtual void MakePixelPerfect()
	{
		Transform t = cachedTransform;
		Vector3 p = t.localPosition;
		t.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
		Vector3 s = t.localScale;
		t.localScale = new Vector3(Mathf.Sign(s.x), Mathf.Sign(s.y), 1f);
	}

	internal override void GetLocalRect(out Vector2 min, out Vector2 max)
	{
		Vector2 po = NGUIMath.GetPivotOffset(mPivot);
		min = new Vector2(-po.x * mWidth, -po.y * mHeight);
		max = new Vector2(min.x + mWidth, min.y + mHeight);
	}

	protected override void SetVerticalEdges(float bottom, float top)
	{
		Transform t = cachedTransform;
		float sy = t.localScale.y != 0f ? t.localScale.y : 1f;
		int h = Mathf.Max(2, Mathf.RoundToInt((top - bottom) / sy));
		Vector3 p = t.localPosition;
		t.localPosition = new Vector3(p.x, bottom + NGUIMath.GetPivotOffset(mPivot).y * h * sy, p.z);
		if (h != mHeight) { mHeight = h; MarkAsChanged(); }
	}

	void ResizeCollider()
	{
		BoxCollider[] box = GetComponents<BoxCollider>();
		if (box.Length == 0) return;
		Vector2 lo, hi;
		GetLocalRect(out lo, out hi);
		box[0].center = new Vector3((lo.x + hi.x) * 0.5f, (lo.y + hi.y) * 0.5f, 0f);
		box[0].size = new Vector3(mWidth, mHeight, 0f);
	}
}

public class UIWidgetContainer : MonoBehaviour
{
}
