/*
 * Reads the arrow keys or WASD every frame and raises TiltChangedEvent with x and y each set to
 * -1, 0 or 1. Holding opposite keys together cancels that axis to 0, and the event fires every
 * frame even when nothing changed.
 */
using System;
using UnityEngine;

public class ST_KeyboardTilt : MonoBehaviour
{
    public event Action<Vector2> TiltChangedEvent = delegate { };

    void Update()
    {
        SimpleUpdate();
    }
    private void SimpleUpdate()
    {
        bool left = Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A);
        bool right = Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D);
        bool up = Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W);
        bool down = Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S);
        float x = 0f;
        float y = 0f;
        if (left && !right)
            x = -1f;
        if (right && !left)
            x = 1f;
        if (up && !down)
            y = 1f;
        if (down && !up)
            y = -1f;
        TiltChangedEvent(new Vector2(x, y));
    }
}
