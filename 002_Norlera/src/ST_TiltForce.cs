/*
 * Stores the latest tilt from the ST_TiltManager on the same object. On each physics step it turns
 * that tilt into a horizontal force and raises AddForceEvent with it, which ST_BallController
 * subscribes to.
 */
using System;
using UnityEngine;
public class ST_TiltForce : MonoBehaviour
{
    private static ST_TiltForce m_Instance;
    public float MaxForce = 36f;
    public Mathfx.LerpType ForceLerp;
    private Vector2 m_LastTiltVal;

    public static ST_TiltForce Instance
    {
        get
        {
            // Found once with FindObjectOfType and cached until OnDestroy clears it.
            if (!m_Instance)
            {
                m_Instance = FindObjectOfType(typeof(ST_TiltForce)) as ST_TiltForce;
            }
            return m_Instance;
        }
    }

    void OnDestroy()
    {
        Destroy(m_Instance);
        m_Instance = null;

    }

    public event Action<Vector3> AddForceEvent = delegate { };

    public Vector2 LastTiltVal
    {
        get { return m_LastTiltVal; }
    }

	private void Awake()
	{
		GetComponent<ST_TiltManager>().TiltChangedEvent += TiltChangedHandler;
	}

    private void TiltChangedHandler(Vector2 vec2)
    {
        m_LastTiltVal = vec2;
    }

    private void FixedUpdate()
    {
		// get input from tilt
		float horizontal = m_LastTiltVal.x;
		float vertical = m_LastTiltVal.y;
		// Each axis eases from 0 to MaxForce by ForceLerp, using the absolute tilt, and then takes
		// the tilt's sign. The tilt's y becomes the force's z, and the force's y is always 0.
		float x = Mathf.Sign(horizontal) * Mathfx.Lerp(0, MaxForce, Mathf.Abs(horizontal), ForceLerp);
		float z = Mathf.Sign(vertical) * Mathfx.Lerp(0, MaxForce, Mathf.Abs(vertical), ForceLerp);
        AddForceEvent(new Vector3(x, 0f, z));
    }
}
