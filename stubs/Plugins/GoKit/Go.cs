// Stand-in for GoKit's Go (tween manager), its enums and GoKitTweenExtensions: ticks the tweens every frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GoEaseType
{
	Linear,
	QuadIn, QuadOut, QuadInOut,
	CubicIn, CubicOut, CubicInOut,
	QuartIn, QuartOut, QuartInOut,
	QuintIn, QuintOut, QuintInOut,
	ExpoIn, ExpoOut, ExpoInOut,
	BackIn, BackOut, BackInOut
}

public enum GoLoopType { RestartFromBeginning, PingPong }

public enum GoUpdateType { Update, FixedUpdate, TimeScaleIndependentUpdate }

public enum GoTweenState { Running, Paused, Complete, Destroyed }

public enum GoShakeType { Position }

public enum GoMaterialColorType { Color, TintColor }

/// <summary>
/// The GoKit manager: a MonoBehaviour made on first use and kept across scene loads. Update ticks the
/// Update tweens with Time.deltaTime and the TimeScaleIndependentUpdate ones with real time; FixedUpdate
/// ticks the FixedUpdate ones with Time.deltaTime (Unity's fixed step while in FixedUpdate).
/// </summary>
public class Go : MonoBehaviour
{
	static Go s_Instance;
	readonly List<AbstractGoTween> m_Tweens = new List<AbstractGoTween>();
	float m_LastRealTime;

	static Go instance
	{
		get
		{
			if (s_Instance == null)
			{
				GameObject go = new GameObject("GoKit");
				s_Instance = go.AddComponent<Go>();
				DontDestroyOnLoad(go);
			}
			return s_Instance;
		}
	}

	void Awake()
	{
		m_LastRealTime = Time.realtimeSinceStartup;
	}

	void Update()
	{
		float now = Time.realtimeSinceStartup;
		float realDelta = Mathf.Max(0, now - m_LastRealTime);
		m_LastRealTime = now;
		Tick(GoUpdateType.Update, Time.deltaTime);
		Tick(GoUpdateType.TimeScaleIndependentUpdate, realDelta);
	}

	void FixedUpdate()
	{
		Tick(GoUpdateType.FixedUpdate, Time.deltaTime);
	}

	void Tick(GoUpdateType type, float deltaTime)
	{
		// A snapshot, because completion handlers may add or remove tweens.
		foreach (AbstractGoTween tween in m_Tweens.ToArray())
		{
			if (!m_Tweens.Contains(tween) || tween.updateType != type) continue;
			if (tween.state == GoTweenState.Destroyed || tween.HasDeadTarget())
			{
				tween.destroy();
				m_Tweens.Remove(tween);
				continue;
			}
			if (tween.Update(deltaTime) && tween.autoRemoveOnComplete && tween.state == GoTweenState.Complete)
				m_Tweens.Remove(tween);
		}
	}

	/// <summary>Makes a tween of target's properties from config and starts it.</summary>
	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		GoTween tween = new GoTween(target, duration, config);
		addTween(tween);
		return tween;
	}

	public static void addTween(AbstractGoTween tween)
	{
		if (tween == null || !tween.IsValid()) return;
		if (!instance.m_Tweens.Contains(tween)) instance.m_Tweens.Add(tween);
	}

	public static bool removeTween(AbstractGoTween tween)
	{
		return tween != null && s_Instance != null && s_Instance.m_Tweens.Remove(tween);
	}

	public static List<AbstractGoTween> tweensWithId(int id)
	{
		List<AbstractGoTween> list = new List<AbstractGoTween>();
		if (s_Instance != null)
			foreach (AbstractGoTween tween in s_Instance.m_Tweens)
				if (tween.id == id) list.Add(tween);
		return list;
	}

	/// <summary>Destroys and removes every tween (or collection holding a tween) of target.</summary>
	public static void killAllTweensWithTarget(object target)
	{
		if (s_Instance == null) return;
		foreach (AbstractGoTween tween in s_Instance.m_Tweens.ToArray())
		{
			if (tween.HasTarget(target))
			{
				tween.destroy();
				s_Instance.m_Tweens.Remove(tween);
			}
		}
	}
}

/// <summary>GoKit's shortcuts: Go.to with a one-property config.</summary>
public static class GoKitTweenExtensions
{
	public static GoTween positionTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return Go.to(self, duration, new GoTweenConfig().position(endValue, isRelative));
	}

	public static GoTween localPositionTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return Go.to(self, duration, new GoTweenConfig().localPosition(endValue, isRelative));
	}

	public static GoTween scaleTo(this Transform self, float duration, float endValue, bool isRelative = false)
	{
		return Go.to(self, duration, new GoTweenConfig().scale(endValue, isRelative));
	}

	public static GoTween scaleTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return Go.to(self, duration, new GoTweenConfig().scale(endValue, isRelative));
	}

	/// <summary>Tweens transform.eulerAngles component by component (no shortest-path wrap).</summary>
	public static GoTween eularAnglesTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		GoTweenConfig config = new GoTweenConfig();
		config.addTweenProperty(new GoPropertyTween("eulerAngles", endValue, isRelative, true));
		return Go.to(self, duration, config);
	}

	public static GoTween colorTo(this Material self, float duration, Color endValue)
	{
		return Go.to(self, duration, new GoTweenConfig().materialColor(endValue));
	}
}
