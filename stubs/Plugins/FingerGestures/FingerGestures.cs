// Stand-in for the FingerGestures plug-in's FingerGestures: finger and gesture events raised from Input.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads Input each frame (touches by fingerId, or the mouse as finger 0 when no touch is present) and raises
/// the static finger events, the single-finger drag, tap and swipe, and the toolbox taps and long presses.
/// The driver object is created when an event is first subscribed or a toolbox component wakes.
/// </summary>
public class FingerGestures : MonoBehaviour
{
	public enum SwipeDirection { Right, Left, Up, Down }

	public delegate void FingerDownEventHandler(int fingerIndex, Vector2 fingerPos);
	public delegate void FingerUpEventHandler(int fingerIndex, Vector2 fingerPos, float timeHeldDown);
	public delegate void FingerDragBeginEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 startPos);
	public delegate void FingerDragMoveEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 delta);
	public delegate void FingerDragEndEventHandler(int fingerIndex, Vector2 fingerPos);
	public delegate void DragMoveEventHandler(Vector2 fingerPos, Vector2 delta);
	public delegate void TapEventHandler(Vector2 fingerPos);
	public delegate void SwipeEventHandler(Vector2 startPos, SwipeDirection direction, float velocity);

	// Thresholds in pixels and seconds.
	const float DragThreshold = 5f, TapMaxDuration = 0.5f, LongPressDuration = 1f;
	/// <summary>
	/// These thresholds are fixed in this stub, while in the plug-in the tap, drag, long-press and
	/// swipe recognizers expose them as settings that can be changed.
	/// </summary>
	const float SwipeMinDistance = 20f, SwipeMinVelocity = 100f;

	static FingerDownEventHandler s_Down;
	static FingerUpEventHandler s_Up;
	static FingerDragBeginEventHandler s_DragBegin;
	static FingerDragMoveEventHandler s_DragMove;
	static FingerDragEndEventHandler s_DragEnd;
	static DragMoveEventHandler s_SingleDragMove;
	static TapEventHandler s_Tap;
	static SwipeEventHandler s_Swipe;

	public static event FingerDownEventHandler OnFingerDown { add { EnsureInstance(); s_Down += value; } remove { s_Down -= value; } }
	public static event FingerUpEventHandler OnFingerUp { add { EnsureInstance(); s_Up += value; } remove { s_Up -= value; } }
	public static event FingerDragBeginEventHandler OnFingerDragBegin { add { EnsureInstance(); s_DragBegin += value; } remove { s_DragBegin -= value; } }
	public static event FingerDragMoveEventHandler OnFingerDragMove { add { EnsureInstance(); s_DragMove += value; } remove { s_DragMove -= value; } }
	public static event FingerDragEndEventHandler OnFingerDragEnd { add { EnsureInstance(); s_DragEnd += value; } remove { s_DragEnd -= value; } }
	public static event DragMoveEventHandler OnDragMove { add { EnsureInstance(); s_SingleDragMove += value; } remove { s_SingleDragMove -= value; } }
	public static event TapEventHandler OnTap { add { EnsureInstance(); s_Tap += value; } remove { s_Tap -= value; } }
	public static event SwipeEventHandler OnSwipe { add { EnsureInstance(); s_Swipe += value; } remove { s_Swipe -= value; } }

	class Finger
	{
		public Vector2 StartPos, Pos;
		public float StartTime;
		public bool Dragging, LongPressed;
	}

	static FingerGestures s_Instance;
	readonly Dictionary<int, Finger> m_Fingers = new Dictionary<int, Finger>();

	internal static void EnsureInstance()
	{
		if (s_Instance != null)
			return;
		s_Instance = FindObjectOfType(typeof(FingerGestures)) as FingerGestures;
		if (s_Instance != null)
			return;
		GameObject go = new GameObject("FingerGestures");
		DontDestroyOnLoad(go);
		s_Instance = go.AddComponent<FingerGestures>();
	}

	void Awake()
	{
		if (s_Instance == null)
			s_Instance = this;
	}

	void Update()
	{
		if (s_Instance != this)
			return;
		float now = Time.realtimeSinceStartup;

		// Fingers touching now, and fingers lifted this frame with their last position.
		Dictionary<int, Vector2> down = new Dictionary<int, Vector2>();
		Dictionary<int, Vector2> lifted = new Dictionary<int, Vector2>();
		if (Input.touchCount > 0)
		{
			foreach (Touch t in Input.touches)
			{
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
					lifted[t.fingerId] = t.position;
				else
					down[t.fingerId] = t.position;
			}
		}
		else if (Input.GetMouseButton(0))
			down[0] = Input.mousePosition;
		else if (Input.GetMouseButtonUp(0))
			lifted[0] = Input.mousePosition;
		// A finger that touched and lifted between two frames is pressed, then released below.
		foreach (KeyValuePair<int, Vector2> l in lifted)
		{
			if (m_Fingers.ContainsKey(l.Key))
				continue;
			m_Fingers[l.Key] = new Finger { StartPos = l.Value, Pos = l.Value, StartTime = now };
			if (s_Down != null) s_Down(l.Key, l.Value);
		}

		foreach (KeyValuePair<int, Vector2> d in down)
		{
			Finger f;
			if (!m_Fingers.TryGetValue(d.Key, out f))
			{
				f = new Finger { StartPos = d.Value, Pos = d.Value, StartTime = now };
				m_Fingers[d.Key] = f;
				if (s_Down != null) s_Down(d.Key, d.Value);
				continue;
			}
			Vector2 delta = d.Value - f.Pos;
			f.Pos = d.Value;
			if (!f.Dragging && Vector2.Distance(f.StartPos, f.Pos) > DragThreshold)
			{
				f.Dragging = true;
				if (s_DragBegin != null) s_DragBegin(d.Key, f.Pos, f.StartPos);
			}
			else if (f.Dragging && delta != Vector2.zero)
			{
				if (s_DragMove != null) s_DragMove(d.Key, f.Pos, delta);
				if (down.Count == 1 && s_SingleDragMove != null) s_SingleDragMove(f.Pos, delta);
			}
			if (!f.Dragging && !f.LongPressed && now - f.StartTime >= LongPressDuration)
			{
				f.LongPressed = true;
				SendToToolbox("RaiseLongPress", d.Key, f.Pos);
			}
		}

		foreach (int id in new List<int>(m_Fingers.Keys))
		{
			if (down.ContainsKey(id))
				continue;
			Finger f = m_Fingers[id];
			m_Fingers.Remove(id);
			Vector2 pos;
			if (lifted.TryGetValue(id, out pos))
				f.Pos = pos;
			float held = now - f.StartTime;
			if (s_Up != null) s_Up(id, f.Pos, held);
			if (f.Dragging && s_DragEnd != null) s_DragEnd(id, f.Pos);
			Vector2 move = f.Pos - f.StartPos;
			if (!f.Dragging && Vector2.Distance(f.StartPos, f.Pos) <= DragThreshold)
			{
				if (held <= TapMaxDuration)
				{
					if (s_Tap != null) s_Tap(f.Pos);
					SendToToolbox("RaiseTap", id, f.Pos);
				}
			}
			else if (move.magnitude >= SwipeMinDistance && move.magnitude / Mathf.Max(held, 0.0001f) >= SwipeMinVelocity)
			{
				SwipeDirection dir = Mathf.Abs(move.x) >= Mathf.Abs(move.y)
					? (move.x > 0 ? SwipeDirection.Right : SwipeDirection.Left)
					: (move.y > 0 ? SwipeDirection.Up : SwipeDirection.Down);
				if (s_Swipe != null) s_Swipe(f.StartPos, dir, move.magnitude / Mathf.Max(held, 0.0001f));
			}
		}
	}

	/// <summary>
	/// The toolbox part: the enabled TBComponents on the collider under the finger (seen from the main camera)
	/// that have the named Raise method (TBTap.RaiseTap, TBLongPress.RaiseLongPress) receive the gesture.
	/// </summary>
	static void SendToToolbox(string method, int fingerIndex, Vector2 pos)
	{
		Camera cam = Camera.main;
		RaycastHit hit;
		if (cam == null || !Physics.Raycast(cam.ScreenPointToRay(pos), out hit))
			return;
		foreach (TBComponent c in hit.collider.gameObject.GetComponents<TBComponent>())
		{
			if (!c.enabled)
				continue;
			System.Reflection.MethodInfo m = c.GetType().GetMethod(method, new Type[] { typeof(int), typeof(Vector2) });
			if (m != null)
				m.Invoke(c, new object[] { fingerIndex, pos });
		}
	}
}
