/*
 * Moves a rigidbody back and forth between From and To with an ease-in-out curve, ping-ponging a 0
 * to 1 value at Speed per second. IsClean chooses MovePosition, which moves through physics, over
 * writing the transform position directly.
 */
using UnityEngine;

public class ST_CleanMover : MonoBehaviour {
    public bool IsClean = true;
    public Vector3 From = new Vector3(0.0f, 4.0f, 0.0f);
    public Vector3 To = new Vector3(0.0f, -4.0f, 0.0f);
    public float Speed = 2.0f;

    private bool m_Up = true;
    private float m_LerpVal;

	void FixedUpdate () {
        if (m_Up) {
            m_LerpVal += Time.deltaTime * Speed;
            if (m_LerpVal > 1.0f) m_Up = false;
        } else {
            m_LerpVal -= Time.deltaTime * Speed;
            if (m_LerpVal < 0.0f) m_Up = true;
        }

        if (IsClean) {
            rigidbody.MovePosition(Vector3.Lerp(From, To, Mathfx.Lerp(0, 1.0f, m_LerpVal, Mathfx.LerpType.EaseInOutQuad)));
        } else {
            rigidbody.transform.position = Vector3.Lerp(From, To, Mathfx.Lerp(0, 1.0f, m_LerpVal, Mathfx.LerpType.EaseInOutQuad));
        }
	}
}
