// Stand-in for NGUI's UIAtlas and UIFont: the sprite rectangles and font metrics widgets read, with reference-to-replacement forwarding.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A set of named sprite rectangles. A reference atlas forwards to its replacement.</summary>
public class UIAtlas : MonoBehaviour
{
	[Serializable]
	public class Sprite
	{
		public string name = "";
		public Rect outer;
	}

	public List<Sprite> spriteList = new List<Sprite>();
	UIAtlas mReplacement;

	public UIAtlas replacement
	{
		get { return mReplacement; }
		set { mReplacement = value == this ? null : value; }
	}

	/// <summary>The atlas the widgets really use: the end of the replacement chain.</summary>
	internal UIAtlas Active
	{
		get
		{
			UIAtlas a = this;
			for (int i = 0; i < 16 && a.mReplacement != null; ++i) a = a.mReplacement;
			return a;
		}
	}

	internal Sprite GetSprite (string spriteName)
	{
		foreach (Sprite s in spriteList) if (s != null && s.name == spriteName) return s;
		return null;
	}
}

/// <summary>
/// A bitmap font. Its glyphs are taken as fixed-width: each is half the line height (size) wide,
/// plus the horizontal spacing. A reference font forwards to its replacement.
/// </summary>
public class UIFont : MonoBehaviour
{
	public enum SymbolStyle { None, Uncolored, Colored }

	public int size = 32;
	public int horizontalSpacing = 0;
	int mVerticalSpacing = 0;
	UIFont mReplacement;

	public int verticalSpacing
	{
		get { return mReplacement != null ? Active.verticalSpacing : mVerticalSpacing; }
		set { if (mReplacement != null) Active.verticalSpacing = value; else mVerticalSpacing = value; }
	}

	public UIFont replacement
	{
		get { return mReplacement; }
		set { mReplacement = value == this ? null : value; }
	}

	internal UIFont Active
	{
		get
		{
			UIFont f = this;
			for (int i = 0; i < 16 && f.mReplacement != null; ++i) f = f.mReplacement;
			return f;
		}
	}

	/// <summary>
	/// Size of the printed text in units of the line height (multiply by the label's scale for
	/// pixels). With encoding, [RRGGBB] and [-] color tags take no room.
	/// </summary>
	public Vector2 CalculatePrintedSize (string text, bool encoding, SymbolStyle symbolStyle)
	{
		UIFont f = Active;
		if (string.IsNullOrEmpty(text) || f.size <= 0) return Vector2.zero;
		if (encoding) text = System.Text.RegularExpressions.Regex.Replace(text, @"\[([0-9a-fA-F]{6}|-)\]", "");
		string[] lines = text.Split('\n');
		float widest = 0f;
		foreach (string line in lines)
		{
			float w = line.Length > 0 ? line.Length * (f.size * 0.5f + f.horizontalSpacing) - f.horizontalSpacing : 0f;
			widest = Mathf.Max(widest, w);
		}
		float height = lines.Length * f.size + (lines.Length - 1) * f.mVerticalSpacing;
		return new Vector2(widest / f.size, height / f.size);
	}
}
