using UnityEngine;

/// <summary>
/// Smoothed accelerometer input. ManualUpdate, called once a frame by its user, moves Data towards
/// the raw reading; IsShaking tells whether the reading jumped since the last time it was asked.
/// </summary>
public class AccelerationHelper
{
	private const float ShakeDelta = 0.8f;

	private static AccelerationHelper m_Instance;
	public static AccelerationHelper Instance
	{
		get
		{
			if( m_Instance == null ) {
				m_Instance = new AccelerationHelper();
			}
			return m_Instance;
		}
	}

	/// <summary>How fast Data follows the raw reading, per second.</summary>
	public float Smoothness = 4.0f;
	/// <summary>Changes of x and y smaller than this are ignored.</summary>
	public Vector2 Treshold = Vector2.zero;

	public Vector3 Data { get; private set; }

	private Vector3 m_LastShakeSample;
	private bool m_HasShakeSample;


	public void ManualUpdate()
	{
		Vector3 raw = Input.acceleration;
		Vector3 smoothed = Vector3.Lerp( Data, raw, Mathf.Clamp01( Smoothness * Time.deltaTime ) );
		Data = new Vector3(
			Mathf.Abs( smoothed.x - Data.x ) >= Treshold.x ? smoothed.x : Data.x,
			Mathf.Abs( smoothed.y - Data.y ) >= Treshold.y ? smoothed.y : Data.y,
			smoothed.z );
	}


	public bool IsShaking
	{
		get
		{
			Vector3 raw = Input.acceleration;
			bool shaking = m_HasShakeSample && ( raw - m_LastShakeSample ).magnitude > ShakeDelta;
			m_LastShakeSample = raw;
			m_HasShakeSample = true;
			return shaking;
		}
	}
}
