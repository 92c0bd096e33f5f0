// Stand-in for GoKit's tweens (AbstractGoTween, GoTween, GoTweenChain, GoTweenFlow) and their configs.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Time keeping shared by tweens and collections: an optional delay, then iterations of duration
/// (negative = endless) played forward or backward, restarting or ping-ponging.
/// </summary>
public abstract class AbstractGoTween
{
	public int id;
	public bool autoRemoveOnComplete = true;
	public GoTweenState state { get; private set; }
	public float duration { get; protected set; }
	public float totalDuration { get { return iterations < 0 ? float.PositiveInfinity : duration * iterations; } }
	public bool isReversed { get; private set; }

	internal GoUpdateType updateType;
	internal GoLoopType loopType;
	internal int iterations = 1;
	internal float delay;
	Action<AbstractGoTween> m_OnComplete;
	float m_DelayLeft;
	double m_Time;
	float m_Local;
	int m_Iteration;
	bool m_Applied;

	protected AbstractGoTween()
	{
		state = GoTweenState.Running;
	}

	protected void SetTiming(GoUpdateType update, GoLoopType loop, int iter, float wait, Action<AbstractGoTween> onComplete)
	{
		updateType = update;
		loopType = loop;
		iterations = iter;
		delay = m_DelayLeft = wait;
		m_OnComplete = onComplete;
	}

	public void setOnCompleteHandler(Action<AbstractGoTween> onComplete) { m_OnComplete = onComplete; }

	public void play()
	{
		if (state != GoTweenState.Destroyed) state = GoTweenState.Running;
	}

	public void pause()
	{
		if (state != GoTweenState.Destroyed) state = GoTweenState.Paused;
	}

	public void playForward() { isReversed = false; play(); }

	public void playBackwards() { isReversed = true; play(); }

	/// <summary>Goes back to the start and pauses.</summary>
	public void rewind()
	{
		m_DelayLeft = 0;
		m_Time = 0;
		GoTo(0);
		pause();
	}

	/// <summary>Goes back to the start and plays.</summary>
	public void restart()
	{
		m_DelayLeft = 0;
		m_Time = 0;
		GoTo(0);
		play();
	}

	public void destroy()
	{
		state = GoTweenState.Destroyed;
	}

	internal virtual bool IsValid() { return true; }
	internal virtual bool HasDeadTarget() { return false; }
	internal abstract bool HasTarget(object target);

	/// <summary>Advances by deltaTime; true when the tween completed on this tick.</summary>
	internal bool Update(float deltaTime)
	{
		if (state != GoTweenState.Running) return false;
		if (m_DelayLeft > 0)
		{
			m_DelayLeft -= deltaTime;
			if (m_DelayLeft > 0) return false;
			deltaTime = -m_DelayLeft;
			m_DelayLeft = 0;
		}
		double total = totalDuration;
		m_Time += isReversed ? -deltaTime : deltaTime;
		bool done = false;
		if (!isReversed && m_Time >= total) { m_Time = total; done = true; }
		else if (isReversed && m_Time <= 0) { m_Time = 0; done = true; }
		GoTo(m_Time);
		if (!done) return false;
		state = GoTweenState.Complete;
		if (m_OnComplete != null) m_OnComplete(this);
		return true;
	}

	/// <summary>Shows the tween at time t of its whole run (all iterations).</summary>
	internal void GoTo(double t)
	{
		int iteration = 0;
		float local = 0;
		if (duration > 0)
		{
			iteration = (int)Math.Min(Math.Floor(t / duration), int.MaxValue - 1);
			if (iterations >= 0 && iteration >= iterations) iteration = iterations - 1;
			if (iteration < 0) iteration = 0;
			local = Mathf.Clamp((float)(t - (double)iteration * duration), 0, duration);
			if (loopType == GoLoopType.PingPong && (iteration & 1) == 1) local = duration - local;
		}
		if (m_Applied && iteration != m_Iteration)
		{
			if (loopType == GoLoopType.PingPong)
			{
				// The turn between two legs is at the end after an even leg, at the start after an odd one.
				float turn = (Math.Min(iteration, m_Iteration) & 1) == 0 ? duration : 0;
				Apply(m_Local, turn);
				m_Local = turn;
			}
			else
			{
				// A restart runs out the old iteration and back to the start of the new one.
				bool forward = iteration > m_Iteration;
				float end = forward ? duration : 0, begin = forward ? 0 : duration;
				Apply(m_Local, end);
				Apply(end, begin);
				m_Local = begin;
			}
		}
		Apply(m_Applied ? m_Local : local, local);
		m_Local = local;
		m_Iteration = iteration;
		m_Applied = true;
	}

	/// <summary>Shows one iteration at local time 'to', coming from local time 'from'.</summary>
	protected abstract void Apply(float from, float to);
}

/// <summary>Tweens properties of one target, eased over duration.</summary>
public class GoTween : AbstractGoTween
{
	public object target { get; private set; }
	readonly GoEaseType m_EaseType;
	readonly List<AbstractTweenProperty> m_Properties;
	readonly bool m_Valid = true;
	bool m_Prepared;

	public GoTween(object target, float duration, GoTweenConfig config, Action<AbstractGoTween> onComplete = null)
	{
		this.target = target;
		this.duration = duration;
		m_EaseType = config.easeType;
		id = config.id;
		SetTiming(config.updateType, config.loopType, config.iterations, config.delay, onComplete ?? config.onCompleteHandler);
		m_Properties = new List<AbstractTweenProperty>(config.properties);
		foreach (AbstractTweenProperty property in m_Properties)
		{
			if (!property.Bind(target))
			{
				Debug.LogError("GoTween: " + target + " is not valid for " + property);
				m_Valid = false;
			}
		}
	}

	internal override bool IsValid() { return m_Valid; }

	internal override bool HasDeadTarget()
	{
		UnityEngine.Object unityObject = target as UnityEngine.Object;
		return target is UnityEngine.Object && unityObject == null;
	}

	internal override bool HasTarget(object other) { return Equals(target, other); }

	protected override void Apply(float from, float to)
	{
		if (!m_Valid) return;
		if (!m_Prepared)
		{
			m_Prepared = true;
			foreach (AbstractTweenProperty property in m_Properties) property.Prepare();
		}
		float eased = GoEase.Evaluate(m_EaseType, duration > 0 ? to / duration : 1);
		foreach (AbstractTweenProperty property in m_Properties) property.Tick(eased);
	}
}

/// <summary>Tweens placed on a timeline; sweeping from one time to another shows every tween it crosses, in order.</summary>
public abstract class AbstractGoTweenCollection : AbstractGoTween
{
	struct Item { public float start; public AbstractGoTween tween; }
	readonly List<Item> m_Items = new List<Item>();

	protected AbstractGoTweenCollection(GoTweenCollectionConfig config)
	{
		config = config ?? new GoTweenCollectionConfig();
		id = config.id;
		SetTiming(config.updateType, config.loopType, config.iterations, 0, null);
	}

	protected void Add(float start, AbstractGoTween tween)
	{
		int index = m_Items.Count;
		while (index > 0 && m_Items[index - 1].start > start) index--;
		m_Items.Insert(index, new Item { start = start, tween = tween });
		duration = Mathf.Max(duration, start + tween.totalDuration);
	}

	internal override bool HasTarget(object target)
	{
		foreach (Item item in m_Items) if (item.tween.HasTarget(target)) return true;
		return false;
	}

	protected override void Apply(float from, float to)
	{
		float low = Mathf.Min(from, to), high = Mathf.Max(from, to);
		for (int n = 0; n < m_Items.Count; n++)
		{
			Item item = m_Items[to >= from ? n : m_Items.Count - 1 - n];
			float length = item.tween.totalDuration;
			if (item.start <= high && item.start + length >= low)
				item.tween.GoTo(Mathf.Clamp(to - item.start, 0, length));
		}
	}
}

/// <summary>Tweens and delays played one after another.</summary>
public class GoTweenChain : AbstractGoTweenCollection
{
	public GoTweenChain() : base(null) { }

	public GoTweenChain(GoTweenCollectionConfig config) : base(config) { }

	public GoTweenChain append(AbstractGoTween tween)
	{
		Add(duration, tween);
		return this;
	}

	public GoTweenChain appendDelay(float delay)
	{
		duration += delay;
		return this;
	}
}

/// <summary>Tweens each starting at its own time, running side by side.</summary>
public class GoTweenFlow : AbstractGoTweenCollection
{
	public GoTweenFlow(GoTweenCollectionConfig config) : base(config) { }

	public GoTweenFlow insert(float startTime, AbstractGoTween tween)
	{
		Add(startTime, tween);
		return this;
	}
}

/// <summary>What a GoTween animates and how.</summary>
public class GoTweenConfig
{
	public GoEaseType easeType = GoEaseType.Linear;
	public GoLoopType loopType = GoLoopType.RestartFromBeginning;
	internal int id;
	internal int iterations = 1;
	internal float delay;
	internal GoUpdateType updateType = GoUpdateType.Update;
	internal Action<AbstractGoTween> onCompleteHandler;
	internal readonly List<AbstractTweenProperty> properties = new List<AbstractTweenProperty>();

	public GoTweenConfig addTweenProperty(AbstractTweenProperty property)
	{
		properties.Add(property);
		return this;
	}

	GoTweenConfig Add(string name, object endValue, bool isRelative, bool onTransform)
	{
		return addTweenProperty(new GoPropertyTween(name, endValue, isRelative, onTransform));
	}

	public GoTweenConfig position(Vector3 endValue, bool isRelative = false) { return Add("position", endValue, isRelative, true); }
	public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false) { return Add("localPosition", endValue, isRelative, true); }
	public GoTweenConfig scale(Vector3 endValue, bool isRelative = false) { return Add("localScale", endValue, isRelative, true); }
	public GoTweenConfig scale(float endValue, bool isRelative = false) { return scale(Vector3.one * endValue, isRelative); }
	public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false) { return Add(propertyName, endValue, isRelative, false); }
	public GoTweenConfig vector3Prop(string propertyName, Vector3 endValue, bool isRelative = false) { return Add(propertyName, endValue, isRelative, false); }
	public GoTweenConfig colorProp(string propertyName, Color endValue, bool isRelative = false) { return Add(propertyName, endValue, isRelative, false); }
	public GoTweenConfig vector3PathProp(string propertyName, GoSpline path, bool isRelative = false) { return Add(propertyName, path, isRelative, false); }

	public GoTweenConfig materialColor(Color endValue, GoMaterialColorType colorType = GoMaterialColorType.Color, bool isRelative = false)
	{
		return addTweenProperty(new GoMaterialColorTween(endValue, colorType, isRelative));
	}

	public GoTweenConfig shake(Vector3 shakeMagnitude, GoShakeType shakeType = GoShakeType.Position, int frameMod = 1, bool useLocalProperties = false)
	{
		return addTweenProperty(new ShakeTweenProperty(shakeMagnitude, shakeType, frameMod, useLocalProperties));
	}

	public GoTweenConfig setEaseType(GoEaseType easeType) { this.easeType = easeType; return this; }
	public GoTweenConfig setDelay(float seconds) { delay = seconds; return this; }
	public GoTweenConfig setIterations(int iterations) { this.iterations = iterations; return this; }
	public GoTweenConfig setIterations(int iterations, GoLoopType loopType) { this.iterations = iterations; this.loopType = loopType; return this; }
	public GoTweenConfig setUpdateType(GoUpdateType updateType) { this.updateType = updateType; return this; }
	public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete) { onCompleteHandler = onComplete; return this; }
}

/// <summary>How a GoTweenChain or GoTweenFlow repeats and ticks.</summary>
public class GoTweenCollectionConfig
{
	public GoLoopType loopType = GoLoopType.RestartFromBeginning;
	internal int id;
	internal int iterations = 1;
	internal GoUpdateType updateType = GoUpdateType.Update;

	public GoTweenCollectionConfig setIterations(int iterations) { this.iterations = iterations; return this; }
	public GoTweenCollectionConfig setUpdateType(GoUpdateType updateType) { this.updateType = updateType; return this; }
}
