// Stand-in for the iTween plug-in: one iTween component per tween on the target, driven by its Update.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInCubic, easeOutCubic, easeOutQuart, easeInExpo, easeOutExpo, easeInOutExpo, easeOutBack, easeInOutBack }

	public enum LoopType { none, loop, pingPong }

	static readonly List<iTween> s_Tweens = new List<iTween>();

	string m_Type, m_Method, m_Name, m_OnUpdate, m_OnComplete;
	Dictionary<string, object> m_Args;
	GameObject m_OnCompleteTarget;
	float m_Time, m_Elapsed, m_LastRealTime;
	GoEaseType m_Ease;
	LoopType m_Loop;
	bool m_IsLocal, m_IgnoreTimeScale, m_Running, m_Reverse, m_Disposed;
	Vector3 m_From, m_To;
	float m_FromValue, m_ToValue, m_FromPitch, m_ToPitch;
	AudioSource m_Audio;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	/// <summary>Moves to "position" or "x"/"y"/"z" (world, or local with "islocal").</summary>
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", "to"); }

	/// <summary>Moves by "amount" or "x"/"y"/"z" along the object's own axes.</summary>
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, "move", "by"); }

	/// <summary>Turns to the euler angles "rotation" or "x"/"y"/"z" by the shortest way.</summary>
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate", "to"); }

	/// <summary>Turns by "amount" or "x"/"y"/"z" full turns.</summary>
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, "rotate", "by"); }

	/// <summary>Sends "onupdate" the float going from "from" to "to" every frame.</summary>
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value", "float"); }

	/// <summary>Shakes the position by up to "amount", fading out over the time.</summary>
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, "shake", "position"); }

	/// <summary>Fades "audiosource" (or the target's AudioSource) to "volume" and "pitch".</summary>
	public static void AudioTo(GameObject target, Hashtable args) { Launch(target, args, "audio", "to"); }

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>()) tween.Dispose();
	}

	public static void StopByName(string name)
	{
		foreach (iTween tween in s_Tweens.ToArray())
			if (tween.m_Name == name) tween.Dispose();
	}

	public static int Count(GameObject target)
	{
		int count = 0;
		foreach (iTween tween in target.GetComponents<iTween>()) if (!tween.m_Disposed) count++;
		return count;
	}

	static void Launch(GameObject target, Hashtable args, string type, string method)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.m_Type = type;
		tween.m_Method = method;
		tween.m_Args = new Dictionary<string, object>();
		foreach (DictionaryEntry entry in args) tween.m_Args[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
		tween.m_Name = tween.Get("name", (string)null);
		tween.m_Time = tween.Get("time", 1f);
		tween.m_Elapsed = -tween.Get("delay", 0f);
		tween.m_Ease = ToGoEase(tween.Get("easetype", EaseType.easeOutExpo));
		tween.m_Loop = tween.Get("looptype", LoopType.none);
		tween.m_IsLocal = tween.Get("islocal", false);
		tween.m_IgnoreTimeScale = tween.Get("ignoretimescale", false);
		tween.m_OnUpdate = tween.Get("onupdate", (string)null);
		tween.m_OnComplete = tween.Get("oncomplete", (string)null);
		tween.m_OnCompleteTarget = tween.Get("oncompletetarget", target);
		s_Tweens.Add(tween);
	}

	/// <summary>An argument as T: numbers of any type convert, enums also parse from their names.</summary>
	T Get<T>(string key, T fallback)
	{
		object value;
		if (!m_Args.TryGetValue(key, out value) || value == null) return fallback;
		if (value is T) return (T)value;
		if (typeof(T).IsEnum) return (T)Enum.Parse(typeof(T), value.ToString(), true);
		return (T)Convert.ChangeType(value, typeof(T));
	}

	/// <summary>iTween's easeOutBack is GoKit's BackOut: the same formulas.</summary>
	static GoEaseType ToGoEase(EaseType ease)
	{
		if (ease == EaseType.linear) return GoEaseType.Linear;
		string name = ease.ToString().Substring(4);
		string mode = name.StartsWith("InOut") ? "InOut" : name.StartsWith("In") ? "In" : "Out";
		return (GoEaseType)Enum.Parse(typeof(GoEaseType), name.Substring(mode.Length) + mode);
	}

	void Awake()
	{
		m_LastRealTime = Time.realtimeSinceStartup;
	}

	void OnDestroy()
	{
		s_Tweens.Remove(this);
	}

	void Update()
	{
		float now = Time.realtimeSinceStartup;
		float deltaTime = m_IgnoreTimeScale ? Mathf.Max(0, now - m_LastRealTime) : Time.deltaTime;
		m_LastRealTime = now;
		if (m_Disposed) return;
		m_Elapsed += deltaTime;
		if (m_Elapsed < 0) return;
		if (!m_Running) Begin();
		float percentage = m_Time > 0 ? Mathf.Clamp01(m_Elapsed / m_Time) : 1;
		Apply(m_Reverse ? 1 - percentage : percentage);
		if (percentage < 1) return;
		if (m_Loop == LoopType.none) Dispose();
		else
		{
			m_Elapsed = 0;
			if (m_Loop == LoopType.pingPong) m_Reverse = !m_Reverse;
		}
		if (m_OnComplete != null) m_OnCompleteTarget.SendMessage(m_OnComplete, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>After the delay: a newer move, turn, shake or fade replaces a running one of the same kind; start values are read.</summary>
	void Begin()
	{
		m_Running = true;
		if (m_Type != "value")
		{
			foreach (iTween other in GetComponents<iTween>())
				if (other != this && other.m_Running && other.m_Type == m_Type && other.m_Method == m_Method) other.Dispose();
		}
		Transform tf = transform;
		Vector3 amount = Get("amount", Vector3.zero);
		switch (m_Type + m_Method)
		{
			case "moveto":
				m_From = m_IsLocal ? tf.localPosition : tf.position;
				m_To = Axes(Get("position", m_From));
				break;
			case "moveby":
				m_From = tf.position;
				m_To = m_From + tf.rotation * Axes(amount);
				break;
			case "rotateto":
				m_From = m_IsLocal ? tf.localEulerAngles : tf.eulerAngles;
				m_To = Axes(Get("rotation", m_From));
				for (int i = 0; i < 3; i++) m_To[i] = m_From[i] + Mathf.DeltaAngle(m_From[i], m_To[i]);
				break;
			case "rotateby":
				m_From = tf.localEulerAngles;
				m_To = m_From + Axes(amount) * 360f;
				break;
			case "shakeposition":
				m_From = m_IsLocal ? tf.localPosition : tf.position;
				m_To = Axes(amount);
				break;
			case "valuefloat":
				m_FromValue = Get("from", 0f);
				m_ToValue = Get("to", 0f);
				break;
			case "audioto":
				m_Audio = Get("audiosource", (AudioSource)null) ?? GetComponent<AudioSource>();
				m_FromValue = m_Audio.volume;
				m_ToValue = Get("volume", m_FromValue);
				m_FromPitch = m_Audio.pitch;
				m_ToPitch = Get("pitch", m_FromPitch);
				break;
		}
	}

	/// <summary>v with "x", "y" and "z" in place of its components when given.</summary>
	Vector3 Axes(Vector3 v)
	{
		return new Vector3(Get("x", v.x), Get("y", v.y), Get("z", v.z));
	}

	void Apply(float percentage)
	{
		float eased = GoEase.Evaluate(m_Ease, percentage);
		Vector3 value = m_From + (m_To - m_From) * eased;
		switch (m_Type)
		{
			case "move":
				if (m_IsLocal && m_Method == "to") transform.localPosition = value;
				else transform.position = value;
				break;
			case "rotate":
				if (m_IsLocal || m_Method == "by") transform.localEulerAngles = value;
				else transform.eulerAngles = value;
				break;
			case "shake":
				// Full strength at first, fading linearly; back in place at the end.
				Vector3 offset = Vector3.zero;
				float left = 1 - percentage;
				if (left > 0) offset = new Vector3(UnityEngine.Random.Range(-m_To.x, m_To.x), UnityEngine.Random.Range(-m_To.y, m_To.y), UnityEngine.Random.Range(-m_To.z, m_To.z)) * left;
				if (m_IsLocal) transform.localPosition = m_From + offset;
				else transform.position = m_From + offset;
				break;
			case "audio":
				m_Audio.volume = m_FromValue + (m_ToValue - m_FromValue) * eased;
				m_Audio.pitch = m_FromPitch + (m_ToPitch - m_FromPitch) * eased;
				break;
			case "value":
				if (m_OnUpdate != null) gameObject.SendMessage(m_OnUpdate, m_FromValue + (m_ToValue - m_FromValue) * eased, SendMessageOptions.DontRequireReceiver);
				return;
		}
		if (m_OnUpdate != null) gameObject.SendMessage(m_OnUpdate, SendMessageOptions.DontRequireReceiver);
	}

	void Dispose()
	{
		if (m_Disposed) return;
		m_Disposed = true;
		enabled = false;
		s_Tweens.Remove(this);
		Destroy(this);
	}
}
