// Stand-in for NGUI's UICamera: turns the mouse and touches into OnHover/OnPress/OnSelect/OnDrag/OnClick messages on the collider under them.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Put on a camera that sees the UI. The first enabled UICamera reads Input each frame (the
/// touches, else the left mouse button), casts a ray through every UICamera (in the order they
/// were enabled) against the colliders on layers both in the camera's cullingMask and in
/// eventReceiverMask, and sends the messages to the GameObject of the nearest hit. A press that
/// moves further than the click threshold (10 px mouse, 40 px touch) sends no OnClick.
/// </summary>
[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
	class TouchState
	{
		public GameObject pressed;
		public bool isPressed;
		public Vector2 start, last;
		public bool noClick;
	}

	public LayerMask eventReceiverMask = -1;

	/// <summary>The camera whose ray found the last event's object (or the event camera, if none yet).</summary>
	public static Camera currentCamera;

	static readonly List<UICamera> mList = new List<UICamera>();
	static GameObject mSelected;
	static GameObject mHover;
	static readonly TouchState mMouse = new TouchState();
	static readonly Dictionary<int, TouchState> mTouches = new Dictionary<int, TouchState>();

	/// <summary>The camera of the UICamera that handles the events.</summary>
	public static Camera mainCamera
	{
		get { UICamera h = Handler; return h != null ? h.camera : null; }
	}

	/// <summary>True while the selected object is a text input (key bindings stand back then).</summary>
	public static bool inputHasFocus
	{
		get { return mSelected != null && mSelected.activeInHierarchy && mSelected.GetComponent<UIInput>() != null; }
	}

	static UICamera Handler
	{
		get
		{
			foreach (UICamera uc in mList) if (uc != null && uc.enabled && uc.gameObject.activeInHierarchy) return uc;
			return null;
		}
	}

	void OnEnable () { if (!mList.Contains(this)) mList.Add(this); }
	void OnDisable () { mList.Remove(this); }

	void Update ()
	{
		if (Handler != this) return;
		if (currentCamera == null) currentCamera = camera;

		int count = Input.touchCount;
		if (count > 0)
		{
			for (int i = 0; i < count; ++i)
			{
				Touch t = Input.GetTouch(i);
				TouchState ts;
				if (!mTouches.TryGetValue(t.fingerId, out ts)) { ts = new TouchState(); mTouches[t.fingerId] = ts; }
				bool began = t.phase == TouchPhase.Began;
				bool ended = t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled;
				if (t.phase == TouchPhase.Canceled) ts.noClick = true;
				Process(ts, t.position, Raycast(t.position), began || !ts.isPressed && !ended, ended, 40f);
				if (ended) mTouches.Remove(t.fingerId);
			}
			return;
		}

		Vector2 pos = Input.mousePosition;
		GameObject hit = Raycast(pos);
		bool down = Input.GetMouseButtonDown(0), up = Input.GetMouseButtonUp(0);
		if (!down && !up && !mMouse.isPressed && hit != mHover)
		{
			Notify(mHover, "OnHover", false);
			mHover = hit;
			Notify(mHover, "OnHover", true);
		}
		Process(mMouse, pos, hit, down, up, 10f);
	}

	static void Process (TouchState ts, Vector2 pos, GameObject hit, bool pressedNow, bool released, float clickThreshold)
	{
		if (pressedNow)
		{
			ts.isPressed = true;
			ts.pressed = hit;
			ts.start = ts.last = pos;
			ts.noClick = false;
			if (mSelected != hit)
			{
				Notify(mSelected, "OnSelect", false);
				mSelected = hit;
				Notify(mSelected, "OnSelect", true);
			}
			Notify(hit, "OnPress", true);
		}
		else if (ts.isPressed)
		{
			Vector2 delta = pos - ts.last;
			ts.last = pos;
			if (delta != Vector2.zero)
			{
				if ((pos - ts.start).magnitude > clickThreshold) ts.noClick = true;
				Notify(ts.pressed, "OnDrag", delta);
			}
		}

		if (released && ts.isPressed)
		{
			GameObject p = ts.pressed;
			ts.isPressed = false;
			ts.pressed = null;
			Notify(p, "OnPress", false);
			if (p != null && p == hit && !ts.noClick && p.activeInHierarchy)
				p.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}

	static GameObject Raycast (Vector2 pos)
	{
		foreach (UICamera uc in mList)
		{
			if (uc == null || !uc.enabled || !uc.gameObject.activeInHierarchy) continue;
			Camera cam = uc.camera;
			if (cam == null || !cam.enabled) continue;
			RaycastHit hit;
			if (Physics.Raycast(cam.ScreenPointToRay(pos), out hit, Mathf.Infinity, cam.cullingMask & uc.eventReceiverMask))
			{
				currentCamera = cam;
				return hit.collider.gameObject;
			}
		}
		return null;
	}

	static void Notify (GameObject go, string funcName, object arg)
	{
		if (go != null && go.activeInHierarchy) go.SendMessage(funcName, arg, SendMessageOptions.DontRequireReceiver);
	}
}
