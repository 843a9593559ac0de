// Stand-in for the NGUI UI plug-in: UIBasicSprite, UISprite (a sprite of an atlas), UITexture, UIAtlas and UISpriteData.
using System.Collections.Generic;
using UnityEngine;

public class UIBasicSprite : UIWidget
{
	public enum Flip { Nothing, Horizontally, Vertically, Both }

	Flip mFlip = Flip.Nothing;
	float mFill = 1f;

	public Flip flip { get { return mFlip; } set { if (mFlip != value) { mFlip = value; MarkAsChanged(); } } }
	public float fillAmount { get { return mFill; } set { float v = Mathf.Clamp01(value); if (mFill != v) { mFill = v; MarkAsChanged(); } } }
}

public class UISprite : UIBasicSprite
{
	UIAtlas mAtlas;
	string mSpriteName = "";

	public UIAtlas atlas { get { return mAtlas; } set { if (mAtlas != value) { mAtlas = value; MarkAsChanged(); } } }

	public string spriteName
	{
		get { return mSpriteName; }
		set {
			if (value == null) value = "";
			if (mSpriteName == value) return;
			mSpriteName = value;
			MarkAsChanged();
		}
	}

	public UISpriteData GetAtlasSprite() { return mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null; }

	// The sprite's own size in the atlas (rounded up to even numbers), when the atlas knows it.
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		UISpriteData sp = GetAtlasSprite();
		if (sp == null) return;
		// Padding, pixelSize and the sprite type are not taken into account here, unlike NGUI's
		// UISprite, which adds the sprite's padding.
		width = sp.width + (sp.width & 1);
		height = sp.height + (sp.height & 1);
	}
}

public class UITexture : UIBasicSprite
{
	Rect mRect = new Rect(0f, 0f, 1f, 1f);

	public Rect uvRect { get { return mRect; } set { mRect = value; MarkAsChanged(); } }

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		Texture tex = mainTexture;
		if (tex == null) return;
		width = tex.width;
		height = tex.height;
	}
}

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	public UISpriteData GetSprite(string name)
	{
		foreach (UISpriteData s in spriteList)
			if (s.name == name) return s;
		return null;
	}
}

public class UISpriteData
{
	public string name = "Sprite";
	public int width, height;
}
