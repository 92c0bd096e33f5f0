/*
 * Holds a tree-space transform on a circle of radius Distance around the world's vertical axis,
 * and exposes its polar angle and its height. Awake links TS and CS, snaps TS onto the radius and,
 * in play mode, removes the component.
 */
using UnityEngine;

[ExecuteInEditMode()]
[AddComponentMenu("Custom/BE/TreeLogic/FixedDistance")]
public class BE_FixedDistance : MonoBehaviour {
	
	public Transform TS;
	
	public Transform CS;
	
	public bool FreeMove;
	
	public float Angle
	{
		get 
		{
			var tsPos = TS.position;
			return MathHelper.WrapAngle(Mathf.Atan2(tsPos.z, tsPos.x) * Mathf.Rad2Deg);
		}
		
		set
		{ 
			float dist = Distance;
			// Builds the new position from the Distance field, not from TS's current radius, so
			// setting Angle also snaps TS onto Distance; Y is kept.
			TS.position = new Vector3(dist * Mathf.Cos(value * Mathf.Deg2Rad), TS.position.y, dist * Mathf.Sin(value * Mathf.Deg2Rad));
		}
	}
	
	public float Height
	{
		get
		{
			return TS.position.y;
		}
		
		set
		{
			TS.position = new Vector3(TS.position.x, value, TS.position.z);
		}
	}
	
	public float Distance = 3.5f;
	
	void Awake () {
		TryLinking();
		
		SnapToDistance();
		
		if (Application.isPlaying)
			Destroy(this);
	}
	
	public void TryLinking()
	{
		if (TS == null)
		{
			var scriptTS = GetComponentInChildren<BE_TreeSpace>();
			if (scriptTS != null)
			{
				TS = scriptTS.transform;
			}
			
			else
				TS = transform;
		}
		
		if (CS == null)
		{
			var scriptCS = GetComponentInChildren<BE_CollisionSpace>();
			if (scriptCS != null)
			{
				CS = scriptCS.transform;
			}
			else
				CS = transform;
		}
	}

	public void SnapToDistance()
	{
		var scaleDown = new Vector3(TS.position.x, 0, TS.position.z);
		// A zero-length XZ vector normalizes to zero, which leaves TS at (0, y, 0).
		scaleDown = scaleDown.normalized * Distance;
		TS.position = new Vector3(scaleDown.x, TS.position.y, scaleDown.z);

	}
}
