// Stand-in for the FingerGestures toolbox's TBComponent: base of the game's TBTap and TBLongPress.
using UnityEngine;

/// <summary>
/// A gesture component on a collider's object; FingerGestures calls its Raise method when the gesture happens
/// on that collider. Send delivers the component's message by name to its target (this object by default).
/// </summary>
public abstract class TBComponent : MonoBehaviour
{
	public delegate void EventHandler<T>(T sender) where T : TBComponent;

	[System.Serializable]
	public class Message
	{
		public bool enabled = true;
		public string methodName;
		public GameObject target;

		public Message(string methodName)
		{
			this.methodName = methodName;
		}
	}

	public int FingerIndex { get; protected set; }
	public Vector2 FingerPos { get; protected set; }

	protected virtual void Awake()
	{
		FingerGestures.EnsureInstance();
	}

	protected bool Send(Message msg)
	{
		if (!enabled || msg == null || !msg.enabled || string.IsNullOrEmpty(msg.methodName))
			return false;
		GameObject target = msg.target != null ? msg.target : gameObject;
		target.SendMessage(msg.methodName, SendMessageOptions.DontRequireReceiver);
		return true;
	}
}
