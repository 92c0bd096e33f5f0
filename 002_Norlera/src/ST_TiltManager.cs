// The game's ST_TiltManager: one tilt value a frame from the keyboard and accelerometer sources.
using System;
using UnityEngine;

/// <summary>
/// Listens to ST_KeyboardTilt and ST_AcceleromterTilt and sends one tilt a frame: the keys while
/// any is held, else the device tilt. ST_TiltForce on the same object listens to it.
/// </summary>
public class ST_TiltManager : MonoBehaviour
{
    public event Action<Vector2> TiltChangedEvent = delegate { };

    private Vector2 m_KeyboardTilt;
    private Vector2 m_AccelerometerTilt;

    void Awake()
    {
        ST_KeyboardTilt keyboard = FindObjectOfType(typeof(ST_KeyboardTilt)) as ST_KeyboardTilt;
        if (keyboard != null)
            keyboard.TiltChangedEvent += (Vector2 vec2) => m_KeyboardTilt = vec2;
        ST_AcceleromterTilt accelerometer = FindObjectOfType(typeof(ST_AcceleromterTilt)) as ST_AcceleromterTilt;
        if (accelerometer != null)
            accelerometer.TiltChangedEvent += (Vector2 vec2) => m_AccelerometerTilt = vec2;
    }

    void LateUpdate()
    {
        TiltChangedEvent(m_KeyboardTilt != Vector2.zero ? m_KeyboardTilt : m_AccelerometerTilt);
    }
}
