/*
 * Hides the mouse cursor once, when the component starts.
 */
using UnityEngine;

public class HideMouse : MonoBehaviour
{

    void Start()
    {
        Screen.showCursor = false;
    }

    void Update()
    {
    }
}
