// Stand-in for GoKit's tween properties, GoSpline and easing: what a GoTween sets on its target each tick.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>One animated value of a GoTween's target.</summary>
public abstract class AbstractTweenProperty
{
	/// <summary>Finds the value on the target; false when the target has no such value.</summary>
	internal abstract bool Bind(object target);
	/// <summary>Reads the start value (the first time the tween is shown).</summary>
	internal abstract void Prepare();
	/// <summary>Sets the value for the eased progress (0 at the start, 1 at the end).</summary>
	internal abstract void Tick(float eased);

	internal static Transform TransformOf(object target)
	{
		if (target is GameObject) return ((GameObject)target).transform;
		return target is Component ? ((Component)target).transform : null;
	}
}

/// <summary>A float, Vector3 or Color property or field found by name, or a Vector3 one following a GoSpline.</summary>
class GoPropertyTween : AbstractTweenProperty
{
	const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
	protected readonly string m_Name;
	protected readonly object m_End;
	readonly bool m_IsRelative, m_OnTransform;
	protected Func<object> m_Get;
	protected Action<object> m_Set;
	object m_Start, m_Target;

	internal GoPropertyTween(string name, object endValue, bool isRelative, bool onTransform)
	{
		m_Name = name;
		m_End = endValue;
		m_IsRelative = isRelative;
		m_OnTransform = onTransform;
	}

	public override string ToString() { return "property " + m_Name; }

	internal override bool Bind(object target)
	{
		if (m_OnTransform) target = TransformOf(target);
		if (target == null) return false;
		Type wanted = m_End is GoSpline ? typeof(Vector3) : m_End.GetType();
		for (Type type = target.GetType(); type != null; type = type.BaseType)
		{
			PropertyInfo property = type.GetProperty(m_Name, Flags);
			if (property != null && property.PropertyType == wanted && property.CanRead && property.CanWrite)
			{
				m_Get = () => property.GetValue(target, null);
				m_Set = value => property.SetValue(target, value, null);
				return true;
			}
			FieldInfo field = type.GetField(m_Name, Flags);
			if (field != null && field.FieldType == wanted)
			{
				m_Get = () => field.GetValue(target);
				m_Set = value => field.SetValue(target, value);
				return true;
			}
		}
		return false;
	}

	internal override void Prepare()
	{
		m_Start = m_Get();
		if (!(m_End is GoSpline)) m_Target = m_IsRelative ? Add(m_Start, m_End) : m_End;
	}

	internal override void Tick(float eased)
	{
		GoSpline path = m_End as GoSpline;
		if (path == null) { m_Set(Lerp(m_Start, m_Target, eased)); return; }
		// A relative path starts where the value was: its nodes are offsets from the first node.
		Vector3 point = path.getPointOnPath(eased);
		m_Set(m_IsRelative ? (Vector3)m_Start + (point - path.firstNode) : point);
	}

	static object Add(object a, object b)
	{
		if (a is float) return (float)a + (float)b;
		if (a is Vector3) return (Vector3)a + (Vector3)b;
		Color ca = (Color)a, cb = (Color)b;
		return new Color(ca.r + cb.r, ca.g + cb.g, ca.b + cb.b, ca.a + cb.a);
	}

	/// <summary>Unclamped, so eases that overshoot (Back) overshoot the value too.</summary>
	static object Lerp(object a, object b, float t)
	{
		if (a is float) return (float)a + ((float)b - (float)a) * t;
		if (a is Vector3) return (Vector3)a + ((Vector3)b - (Vector3)a) * t;
		Color ca = (Color)a, cb = (Color)b;
		return new Color(ca.r + (cb.r - ca.r) * t, ca.g + (cb.g - ca.g) * t, ca.b + (cb.b - ca.b) * t, ca.a + (cb.a - ca.a) * t);
	}
}

/// <summary>A material colour (_Color or _TintColor) of a Material, or of the renderer of a GameObject or component.</summary>
class GoMaterialColorTween : GoPropertyTween
{
	internal GoMaterialColorTween(Color endValue, GoMaterialColorType colorType, bool isRelative)
		: base(colorType == GoMaterialColorType.TintColor ? "_TintColor" : "_Color", endValue, isRelative, false) { }

	internal override bool Bind(object target)
	{
		Material material = target as Material;
		if (material == null && target is GameObject) material = ((GameObject)target).renderer.material;
		if (material == null && target is Component) material = ((Component)target).renderer.material;
		if (material == null) return false;
		if (m_Name == "_Color")
		{
			m_Get = () => material.color;
			m_Set = value => material.color = (Color)value;
		}
		else
		{
			m_Get = () => material.GetColor(m_Name);
			m_Set = value => material.SetColor(m_Name, (Color)value);
		}
		return true;
	}
}

/// <summary>Shakes a transform's position around where it was, fading out with the eased progress.</summary>
public class ShakeTweenProperty : AbstractTweenProperty
{
	readonly Vector3 m_Magnitude;
	readonly int m_FrameMod;
	readonly bool m_UseLocal;
	Transform m_Transform;
	Vector3 m_Origin;
	int m_Frame;

	public ShakeTweenProperty(Vector3 shakeMagnitude, GoShakeType shakeType = GoShakeType.Position, int frameMod = 1, bool useLocalProperties = false)
	{
		m_Magnitude = shakeMagnitude;
		m_FrameMod = Math.Max(1, frameMod);
		m_UseLocal = useLocalProperties;
	}

	public override string ToString() { return "shake"; }

	internal override bool Bind(object target)
	{
		m_Transform = TransformOf(target);
		return m_Transform != null;
	}

	internal override void Prepare()
	{
		m_Origin = m_UseLocal ? m_Transform.localPosition : m_Transform.position;
	}

	internal override void Tick(float eased)
	{
		Vector3 position = m_Origin;
		if (eased < 1)
		{
			// A new offset only every frameMod ticks.
			if (m_Frame++ % m_FrameMod != 0) return;
			float left = 1 - eased;
			position += new Vector3(UnityEngine.Random.Range(-1f, 1f) * m_Magnitude.x, UnityEngine.Random.Range(-1f, 1f) * m_Magnitude.y,
				UnityEngine.Random.Range(-1f, 1f) * m_Magnitude.z) * left;
		}
		if (m_UseLocal) m_Transform.localPosition = position;
		else m_Transform.position = position;
	}
}

/// <summary>
/// A path through nodes, read from the text asset Resources/&lt;name&gt; (one node a line: "x, y, z" or
/// "x y z"). Catmull-Rom through every node, or straight lines; progress is spread by segment length.
/// </summary>
public class GoSpline
{
	readonly List<Vector3> m_Nodes = new List<Vector3>();
	readonly bool m_Straight;
	readonly float[] m_Cumulative;

	public GoSpline(string pathName, bool useStraightLines = false)
	{
		m_Straight = useStraightLines;
		TextAsset asset = Resources.Load(pathName, typeof(TextAsset)) as TextAsset;
		if (asset != null)
		{
			foreach (string line in asset.text.Split('\n'))
			{
				string[] parts = line.Split(new[] { ',', ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length < 3) continue;
				m_Nodes.Add(new Vector3(float.Parse(parts[0], CultureInfo.InvariantCulture),
					float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture)));
			}
		}
		if (m_Nodes.Count == 0)
		{
			Debug.LogError("GoSpline: no path nodes in Resources/" + pathName);
			m_Nodes.Add(Vector3.zero);
		}
		m_Cumulative = new float[m_Nodes.Count];
		for (int i = 1; i < m_Nodes.Count; i++)
			m_Cumulative[i] = m_Cumulative[i - 1] + (m_Nodes[i] - m_Nodes[i - 1]).magnitude;
	}

	internal Vector3 firstNode { get { return m_Nodes[0]; } }

	internal Vector3 getPointOnPath(float t)
	{
		int last = m_Nodes.Count - 1;
		float length = m_Cumulative[last];
		if (last == 0 || length <= 0) return m_Nodes[0];
		float distance = Mathf.Clamp01(t) * length;
		int i = 0;
		while (i < last - 1 && m_Cumulative[i + 1] < distance) i++;
		float segment = m_Cumulative[i + 1] - m_Cumulative[i];
		float u = segment > 0 ? (distance - m_Cumulative[i]) / segment : 0;
		Vector3 p1 = m_Nodes[i], p2 = m_Nodes[i + 1];
		if (m_Straight) return p1 + (p2 - p1) * u;
		Vector3 p0 = m_Nodes[Math.Max(i - 1, 0)], p3 = m_Nodes[Math.Min(i + 2, last)];
		return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
	}
}

/// <summary>Robert Penner's easing equations for GoEaseType (iTween's eases use them too).</summary>
static class GoEase
{
	internal static float Evaluate(GoEaseType type, float t)
	{
		if (type == GoEaseType.Linear) return t;
		int family = ((int)type - 1) / 3;
		switch (((int)type - 1) % 3)
		{
			case 0: return In(family, t, false);
			case 1: return 1 - In(family, 1 - t, false);
			default: return t < 0.5f ? In(family, 2 * t, true) / 2 : 1 - In(family, 2 - 2 * t, true) / 2;
		}
	}

	/// <summary>The "in" curve of a family: Quad, Cubic, Quart, Quint, Expo, Back.</summary>
	static float In(int family, float t, bool inOut)
	{
		if (family < 4) return (float)Math.Pow(t, family + 2);
		if (family == 4) return t <= 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1));
		float s = inOut ? 1.70158f * 1.525f : 1.70158f;
		return t * t * ((s + 1) * t - s);
	}
}
