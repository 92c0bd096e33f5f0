// Stand-in for NGUI's interaction components (UIButtonColor, UIPopupList, UIInput) and NGUITools.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Tints tweenTarget (this object by default) with TweenColor on hover and press, back to its own color after.</summary>
public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color hover = new Color(0.6f, 1f, 0.2f, 1f);
	public Color pressed = Color.grey;
	public float duration = 0.2f;

	Color mColor;
	bool mInitDone;
	bool mStarted;
	bool mHighlighted;

	/// <summary>The target's color at rest, read from it on first use.</summary>
	public Color defaultColor
	{
		get { if (!mInitDone) Init(); return mColor; }
		set { if (!mInitDone) Init(); mColor = value; }
	}

	void Start ()
	{
		if (!mInitDone) Init();
		mStarted = true;
	}

	void Init ()
	{
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		UIWidget w = tweenTarget.GetComponent<UIWidget>();
		if (w != null) mColor = w.color;
		else
		{
			Renderer r = tweenTarget.renderer;
			if (r != null) mColor = r.material.color;
			else { enabled = false; return; }
		}
		OnEnable();
	}

	protected virtual void OnEnable ()
	{
		if (mStarted && mHighlighted) OnHover(false);
	}

	void OnDisable ()
	{
		if (!mInitDone || tweenTarget == null) return;
		TweenColor tc = tweenTarget.GetComponent<TweenColor>();
		if (tc != null)
		{
			tc.color = mColor;
			tc.enabled = false;
		}
	}

	protected virtual void OnPress (bool isPressed)
	{
		if (!enabled) return;
		if (!mInitDone) Init();
		if (tweenTarget != null) TweenColor.Begin(tweenTarget, duration, isPressed ? pressed : (mHighlighted ? hover : mColor));
	}

	protected virtual void OnHover (bool isOver)
	{
		if (!enabled) return;
		if (!mInitDone) Init();
		if (tweenTarget != null) TweenColor.Begin(tweenTarget, duration, isOver ? hover : mColor);
		mHighlighted = isOver;
	}
}

/// <summary>A choice among items; setting selection sends functionName(selection) to eventReceiver.</summary>
public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public GameObject eventReceiver;
	public string functionName = "OnSelectionChange";
	string mSelected;

	public string selection
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value) return;
			mSelected = value;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, mSelected, SendMessageOptions.DontRequireReceiver);
		}
	}
}

/// <summary>A text field: while selected (UICamera's OnSelect) it takes the typed characters; Return submits them to onSubmit.</summary>
public class UIInput : MonoBehaviour
{
	public delegate void OnSubmit (string inputString);
	public OnSubmit onSubmit;

	string mText = "";
	bool mSelected;

	void OnSelect (bool isSelected) { mSelected = isSelected; }
	void OnDisable () { mSelected = false; }

	void Update ()
	{
		if (!mSelected) return;
		foreach (char c in Input.inputString)
		{
			if (c == '\b') { if (mText.Length > 0) mText = mText.Substring(0, mText.Length - 1); }
			else if (c == '\n' || c == '\r')
			{
				string submitted = mText;
				mText = "";
				if (onSubmit != null) onSubmit(submitted);
				return;
			}
			else if (c >= ' ') mText += c;
		}
	}
}

/// <summary>NGUI's helpers the game and the widgets use.</summary>
public static class NGUITools
{
	/// <summary>Activates or deactivates go. When activating, children that are all inactive are activated too (older hierarchies kept them off).</summary>
	public static void SetActive (GameObject go, bool state)
	{
		if (go == null) return;
		go.SetActive(state);
		if (state) ActivateChildren(go.transform);
	}

	static void ActivateChildren (Transform t)
	{
		foreach (Transform child in t) if (child.gameObject.activeSelf) return;
		foreach (Transform child in t)
		{
			child.gameObject.SetActive(true);
			ActivateChildren(child);
		}
	}

	/// <summary>The first camera that draws the given layer.</summary>
	internal static Camera FindCameraForLayer (int layer)
	{
		int mask = 1 << layer;
		foreach (Camera cam in Camera.allCameras) if ((cam.cullingMask & mask) != 0) return cam;
		return null;
	}
}
