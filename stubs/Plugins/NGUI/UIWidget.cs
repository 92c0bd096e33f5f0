// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite, UISlicedSprite, UIFilledSprite, UITexture, UISpriteAnimation): their state, no drawing.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Base of everything NGUI draws: color, depth and pivot. Its transform's scale is its size in pixels.</summary>
public abstract class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	Color mColor = Color.white;
	Pivot mPivot = Pivot.Center;
	int mDepth = 0;

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }

	/// <summary>Snaps the position to whole pixels; widgets with a native size also take it as their scale.</summary>
	public virtual void MakePixelPerfect ()
	{
		Vector3 size = NativeSize();
		if (size.x > 0f && size.y > 0f) transform.localScale = new Vector3(size.x, size.y, 1f);
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
	}

	/// <summary>Pixel size of the content, zero when unknown.</summary>
	protected virtual Vector3 NativeSize () { return Vector3.zero; }
}

/// <summary>A text widget.</summary>
public class UILabel : UIWidget
{
	UIFont mFont;
	string mText = "";
	int mLineWidth = 0;

	public UIFont font { get { return mFont; } set { mFont = value; } }
	public string text { get { return mText; } set { mText = value ?? ""; } }
	public int lineWidth { get { return mLineWidth; } set { mLineWidth = value; } }

	// A label's scale is its font's line height.
	protected override Vector3 NativeSize ()
	{
		UIFont f = mFont != null ? mFont.Active : null;
		return f != null ? new Vector3(f.size, f.size, 1f) : Vector3.zero;
	}
}

/// <summary>A widget showing one sprite of an atlas.</summary>
public class UISprite : UIWidget
{
	public UIAtlas atlas;
	string mSpriteName = "";

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }

	// A sprite's native size is the size of its rectangle in the atlas.
	protected override Vector3 NativeSize ()
	{
		UIAtlas a = atlas != null ? atlas.Active : null;
		UIAtlas.Sprite s = a != null ? a.GetSprite(mSpriteName) : null;
		return s != null ? new Vector3(s.outer.width, s.outer.height, 1f) : Vector3.zero;
	}
}

/// <summary>A nine-sliced sprite: it keeps its stretched size when made pixel perfect.</summary>
public class UISlicedSprite : UISprite
{
	protected override Vector3 NativeSize () { return Vector3.zero; }
}

/// <summary>A sprite drawn partly, from 0 (hidden) to 1 (whole).</summary>
public class UIFilledSprite : UISprite
{
	float mFillAmount = 1f;

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

/// <summary>A widget showing a whole texture, through its material when it has one.</summary>
public class UITexture : UIWidget
{
	Material mMaterial;
	Texture mTexture;

	public Material material { get { return mMaterial; } set { mMaterial = value; } }

	public Texture mainTexture
	{
		get { return mMaterial != null ? mMaterial.mainTexture : mTexture; }
		set { if (mMaterial != null) mMaterial.mainTexture = value; else mTexture = value; }
	}

	protected override Vector3 NativeSize ()
	{
		Texture t = mainTexture;
		return t != null ? new Vector3(t.width, t.height, 1f) : Vector3.zero;
	}
}

/// <summary>Plays the atlas sprites whose names start with namePrefix (in name order) on the UISprite beside it.</summary>
[RequireComponent(typeof(UISprite))]
public class UISpriteAnimation : MonoBehaviour
{
	int mFPS = 30;
	string mPrefix = "";
	bool mLoop = true;

	UISprite mSprite;
	List<string> mNames;
	float mDelta;
	int mIndex;

	public string namePrefix { get { return mPrefix; } set { if (mPrefix != value) { mPrefix = value; mNames = null; } } }

	/// <summary>Back to the first frame.</summary>
	public void Reset ()
	{
		mIndex = 0;
		mDelta = 0f;
		Rebuild();
		if (mSprite != null && mNames.Count > 0)
		{
			mSprite.spriteName = mNames[0];
			mSprite.MakePixelPerfect();
		}
	}

	void Rebuild ()
	{
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		mNames = new List<string>();
		UIAtlas a = mSprite != null && mSprite.atlas != null ? mSprite.atlas.Active : null;
		if (a == null) return;
		foreach (UIAtlas.Sprite s in a.spriteList)
			if (s != null && s.name.StartsWith(mPrefix, StringComparison.Ordinal)) mNames.Add(s.name);
		mNames.Sort(StringComparer.Ordinal);
	}

	void Update ()
	{
		if (mNames == null) Rebuild();
		if (mSprite == null || mNames.Count < 2 || mFPS <= 0) return;
		mDelta += Time.deltaTime;
		float rate = 1f / mFPS;
		while (mDelta >= rate)
		{
			mDelta -= rate;
			if (++mIndex >= mNames.Count)
			{
				if (!mLoop) { mIndex = mNames.Count - 1; enabled = false; break; }
				mIndex = 0;
			}
		}
		if (mSprite.spriteName != mNames[mIndex])
		{
			mSprite.spriteName = mNames[mIndex];
			mSprite.MakePixelPerfect();
		}
	}
}
