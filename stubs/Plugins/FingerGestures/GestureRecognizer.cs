// Stand-in for FingerGestures' GestureRecognizer: the base of gesture recognizers with its state-change event.
using UnityEngine;

/// <summary>
/// No recognizer of the plug-in is used by the game; this base only carries the event its trackers subscribe.
/// </summary>
public abstract class GestureRecognizer : MonoBehaviour
{
	public delegate void EventDelegate(GestureRecognizer source);

	public event EventDelegate OnStateChanged;
}
