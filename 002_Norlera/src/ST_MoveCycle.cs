/*
 * Holds serializable waypoints, each with a target, delay, duration, interpolation and rotation
 * flag, plus a time offset and cycle type; the component's methods have no statements.
 */
using UnityEngine;

[System.Serializable]
public class ST_Waypoint
{
	public Transform Target;
	public float Delay = 0;
	public float Duration;
	public Mathfx.LerpType Interpolation;
	public bool IgnoreRotation = true;
}

public class ST_MoveCycle : MonoBehaviour
{
	public float TimeOffset = 0;
	public ST_CycleType CycleType;
	public ST_Waypoint[] Waypoints;
		

	void Awake()
	{
		
	}
	
	void OnEnable()
	{

	}
	
	void OnDisable()
	{

	}
	
	void Sample(float time)
	{
		
	}
}
