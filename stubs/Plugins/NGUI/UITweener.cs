// Stand-in for NGUI's tweens (IgnoreTimeScale, UITweener, TweenAlpha, TweenPosition, TweenScale, TweenColor): values move frame by frame.
using System;
using UnityEngine;
using AnimationOrTween;

/// <summary>Base of components that need a time delta that ignores Time.timeScale.</summary>
public class IgnoreTimeScale : MonoBehaviour
{
	float mRealTime;
	bool mTimeStarted;

	protected virtual void OnEnable ()
	{
		mTimeStarted = true;
		mRealTime = Time.realtimeSinceStartup;
	}

	/// <summary>Real seconds since the previous call (or since enabled); call once per frame.</summary>
	protected float UpdateRealTimeDelta ()
	{
		float now = Time.realtimeSinceStartup;
		float delta = mTimeStarted ? Mathf.Max(0f, now - mRealTime) : 0f;
		mTimeStarted = true;
		mRealTime = now;
		return delta;
	}
}

/// <summary>
/// A tween is driven while enabled: each Update moves its factor by delta / duration (after the
/// delay) and applies the eased value with OnUpdate. A Once tween that reaches an end calls
/// onFinished, then eventReceiver.callWhenFinished(this), then disables itself.
/// </summary>
public abstract class UITweener : IgnoreTimeScale
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }
	public enum Style { Once, Loop, PingPong }
	public delegate void OnFinished (UITweener tween);

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public bool ignoreTimeScale = true;
	public float delay = 0f;
	public float duration = 1f;
	public int tweenGroup = 0;
	public GameObject eventReceiver;
	public string callWhenFinished;
	public OnFinished onFinished;

	bool mStarted;
	float mStartTime;
	float mFactor;
	float mSign = 1f;
	float mRealClock;

	public float tweenFactor { get { return mFactor; } }
	public Direction direction { get { return mSign < 0f ? Direction.Reverse : Direction.Forward; } }

	float AmountPerDelta { get { return duration > 0f ? 1f / duration : 1000f; } }

	void Update ()
	{
		float delta = ignoreTimeScale ? UpdateRealTimeDelta() : Time.deltaTime;
		mRealClock += delta;
		float time = ignoreTimeScale ? mRealClock : Time.time;
		if (!mStarted)
		{
			mStarted = true;
			mStartTime = time + delay;
		}
		if (time < mStartTime) return;

		mFactor += mSign * AmountPerDelta * delta;
		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
			else if (mFactor < 0f) mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f) { mFactor = 1f - (mFactor - Mathf.Floor(mFactor)); mSign = -mSign; }
			else if (mFactor < 0f) { mFactor = -mFactor; mFactor -= Mathf.Floor(mFactor); mSign = -mSign; }
		}

		if (style == Style.Once && (mFactor >= 1f || mFactor <= 0f) && (mFactor - 0.5f) * mSign > 0f)
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			if (onFinished != null) onFinished(this);
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			// A callback may have replayed the tween the other way: only stop at the end it moved to.
			if ((mFactor == 1f && mSign > 0f) || (mFactor == 0f && mSign < 0f)) enabled = false;
		}
		else Sample(mFactor, false);
	}

	/// <summary>Applies the eased value of the given factor (0 = from, 1 = to).</summary>
	public void Sample (float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		switch (method)
		{
			case Method.EaseIn: val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val)); break;
			case Method.EaseOut: val = Mathf.Sin(0.5f * Mathf.PI * val); break;
			case Method.EaseInOut: val = val - Mathf.Sin(val * 2f * Mathf.PI) / (2f * Mathf.PI); break;
		}
		OnUpdate(val, isFinished);
	}

	/// <summary>Plays from the current factor towards 'to' (forward) or 'from' (reverse).</summary>
	public void Play (bool forward)
	{
		mSign = forward ? 1f : -1f;
		enabled = true;
	}

	/// <summary>The game's shorthand: plays forward.</summary>
	public void Play () { Play(true); }

	/// <summary>Rewinds to the start of the current direction, waits the delay again on the next play.</summary>
	public void Reset ()
	{
		mStarted = false;
		mFactor = mSign < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	/// <summary>
	/// The game's addition: snaps to the end state of playing in the given direction ('to' when
	/// forward, 'from' otherwise) without animating, and stops; the next play waits the delay again.
	/// </summary>
	public void ResetVisual (bool forward)
	{
		mStarted = false;
		mSign = forward ? 1f : -1f;
		mFactor = forward ? 1f : 0f;
		Sample(mFactor, true);
		enabled = false;
	}

	/// <summary>The game's shorthand: snaps to the start ('from').</summary>
	public void ResetVisual () { ResetVisual(false); }

	protected abstract void OnUpdate (float factor, bool isFinished);

	/// <summary>Gets or adds a T on go and starts it from factor 0 over the given duration.</summary>
	public static T Begin<T> (GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.mSign = 1f;
		comp.duration = duration;
		comp.style = Style.Once;
		comp.eventReceiver = null;
		comp.callWhenFinished = null;
		comp.onFinished = null;
		comp.enabled = true;
		return comp;
	}
}

/// <summary>Tweens the alpha of the widget on this object (or below it).</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	UIWidget mWidget;
	float mAlpha = 1f;

	public float alpha
	{
		get { UIWidget w = Widget(); return w != null ? w.alpha : mAlpha; }
		set { mAlpha = value; UIWidget w = Widget(); if (w != null) w.alpha = value; }
	}

	UIWidget Widget ()
	{
		if (mWidget == null) mWidget = GetComponentInChildren<UIWidget>();
		return mWidget;
	}

	protected override void OnUpdate (float factor, bool isFinished) { alpha = Mathf.Lerp(from, to, factor); }
}

/// <summary>Tweens the local position.</summary>
public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate (float factor, bool isFinished)
	{
		transform.localPosition = from * (1f - factor) + to * factor;
	}
}

/// <summary>Tweens the local scale.</summary>
public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate (float factor, bool isFinished)
	{
		transform.localScale = from * (1f - factor) + to * factor;
	}
}

/// <summary>Tweens the color of the widget on this object, else of its renderer's material.</summary>
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	public Color color
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) return w.color;
			Renderer r = renderer;
			return r != null ? r.material.color : Color.black;
		}
		set
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) { w.color = value; return; }
			Renderer r = renderer;
			if (r != null) r.material.color = value;
		}
	}

	protected override void OnUpdate (float factor, bool isFinished) { color = Color.Lerp(from, to, factor); }

	/// <summary>Tweens go's color from its current one to the given one; a duration of 0 sets it at once.</summary>
	public static TweenColor Begin (GameObject go, float duration, Color color)
	{
		TweenColor comp = UITweener.Begin<TweenColor>(go, duration);
		comp.from = comp.color;
		comp.to = color;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
