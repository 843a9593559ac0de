// Stand-in for the NGUI UI plug-in: UILabel (a text widget) and UIFont.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline }
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	string mText = "";
	UIFont mFont;
	int mFontSize = 16;
	Effect mEffect = Effect.None;
	Overflow mOverflow = Overflow.ShrinkContent;

	// Null reads back as empty; a new text marks the label changed.
	public string text
	{
		get { return mText; }
		set {
			if (value == null) value = "";
			if (mText == value) return;
			mText = value;
			MarkAsChanged();
		}
	}

	public UIFont bitmapFont { get { return mFont; } set { if (mFont != value) { mFont = value; MarkAsChanged(); } } }
	public int fontSize { get { return mFontSize; } set { if (mFontSize != value) { mFontSize = value; MarkAsChanged(); } } }
	public Effect effectStyle { get { return mEffect; } set { if (mEffect != value) { mEffect = value; MarkAsChanged(); } } }
	public Overflow overflowMethod { get { return mOverflow; } set { if (mOverflow != value) { mOverflow = value; MarkAsChanged(); } } }
}

public class UIFont : MonoBehaviour
{
}
