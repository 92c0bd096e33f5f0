using System;
using UnityEngine;

// Turns NGUI's OnClick/OnPress messages on this button's collider into C# events.
// A disabled component stays silent (NGUI still sends the messages to it).
public class UIButtonEvent : MonoBehaviour
{
	public event Action OnClickEvent;
	public event Action<bool> OnPressEvent;

	void OnClick ()
	{
		if (enabled && OnClickEvent != null) OnClickEvent();
	}

	void OnPress (bool isPressed)
	{
		if (enabled && OnPressEvent != null) OnPressEvent(isPressed);
	}
}
