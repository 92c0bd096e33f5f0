/*
 * Listens for state changes on a GestureRecognizer, using the one on the same GameObject if none
 * is assigned. It subscribes in OnEnable and unsubscribes in OnDisable so a disabled component
 * receives no events.
 */
using UnityEngine;

public class GestureStateTracker : MonoBehaviour
{
    public GestureRecognizer gesture;

    void Awake()
    {
        if (!gesture)
            gesture = GetComponent<GestureRecognizer>();
    }

    void OnEnable()
    {
        if (gesture)
            gesture.OnStateChanged += gesture_OnStateChanged;
    }

    void OnDisable()
    {
        if (gesture)
            gesture.OnStateChanged -= gesture_OnStateChanged;
    }

    void gesture_OnStateChanged(GestureRecognizer source)
    {
    }
}
