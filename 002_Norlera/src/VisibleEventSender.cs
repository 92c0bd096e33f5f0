using System;
using UnityEngine;

/// <summary>
/// Sits beside a renderer and raises events when it becomes visible or invisible to any camera.
/// </summary>
public class VisibleEventSender : MonoBehaviour
{
	public event Action BecameVisibleEvent = () => { };
	public event Action BecameInvisibleEvent = () => { };


	private void OnBecameVisible()
	{
		BecameVisibleEvent();
	}


	private void OnBecameInvisible()
	{
		BecameInvisibleEvent();
	}
}
