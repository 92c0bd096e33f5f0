// Stand-in for NGUI's layout components (UIPanel, UIRoot, UIAnchor, UIDraggablePanel): scale, anchoring and scrolling of the UI transforms.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Groups the widgets below it; static widgets are not rebuilt when they move (nothing is built here).</summary>
public class UIPanel : MonoBehaviour
{
	public bool widgetsAreStatic = false;
}

/// <summary>Top of a UI: scales itself so that manualHeight UI pixels fill the camera's height (2 world units).</summary>
public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();

	public int manualHeight = 720;

	void Awake () { UpdateScale(); }
	void OnEnable () { if (!list.Contains(this)) list.Add(this); }
	void OnDisable () { list.Remove(this); }
	void Update () { UpdateScale(); }

	void UpdateScale ()
	{
		if (manualHeight <= 0) return;
		float s = 2f / manualHeight;
		Vector3 scale = transform.localScale;
		if (scale.x != s || scale.y != s || scale.z != s) transform.localScale = new Vector3(s, s, s);
	}
}

/// <summary>Keeps its transform on a side or corner of the screen, as the UI camera sees it.</summary>
public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	public Side side = Side.Center;

	void Update ()
	{
		Camera cam = NGUITools.FindCameraForLayer(gameObject.layer);
		if (cam == null) return;
		float x = 0.5f, y = 0.5f;
		if (side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft) x = 0f;
		else if (side == Side.BottomRight || side == Side.Right || side == Side.TopRight) x = 1f;
		if (side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight) y = 0f;
		else if (side == Side.TopLeft || side == Side.Top || side == Side.TopRight) y = 1f;

		Transform ct = cam.transform;
		float depth = Vector3.Dot(transform.position - ct.position, ct.forward);
		Vector3 pos = cam.ScreenToWorldPoint(new Vector3(x * cam.pixelWidth, y * cam.pixelHeight, depth));
		if (transform.position != pos) transform.position = pos;
	}
}

/// <summary>A scroll view's content: moved by whole offsets; ResetPosition brings it back where it started.</summary>
public class UIDraggablePanel : MonoBehaviour
{
	bool mHasStart;
	Vector3 mStart;

	void Awake () { KeepStart(); }

	void KeepStart ()
	{
		if (mHasStart) return;
		mHasStart = true;
		mStart = transform.localPosition;
	}

	public void MoveRelative (Vector3 relative)
	{
		KeepStart();
		transform.localPosition += relative;
	}

	public void ResetPosition ()
	{
		KeepStart();
		transform.localPosition = mStart;
	}
}
