/*
 * Tracks the last seen touch phase of each finger and logs when a finger's phase changes to Ended.
 * Finger ids of MaxTouches or more are logged as out of range and skipped because the phase array
 * has only MaxTouches slots.
 */
using UnityEngine;

public class TEST_FingerId : MonoBehaviour
{
    private const int MaxTouches = 5;

    private TouchPhase[] m_TouchPhases = new TouchPhase[MaxTouches];

    // Use this for initialization
    void Start()
    {
        DEBUG_Logger.Instance.Log("TEST_FingerId with MaxTouches: " + MaxTouches);
    }

    // Update is called once per frame
    void Update()
    {
        foreach (Touch t in Input.touches) {
            int fingerId = t.fingerId;

            if (fingerId >= MaxTouches) {
                DEBUG_Logger.Instance.Log("fingerId out of range: " + fingerId + "/" + MaxTouches);
                continue;
            }

            if (m_TouchPhases[fingerId] != t.phase) {
                m_TouchPhases[fingerId] = t.phase;
                if (t.phase == TouchPhase.Ended)
                {
                    DEBUG_Logger.Instance.Log("TouchPhase.Ended: " + fingerId + "/" + MaxTouches);
                }
            }
        }
    }
}
