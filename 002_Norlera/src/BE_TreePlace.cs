using UnityEngine;

[ExecuteInEditMode()]
[AddComponentMenu("Custom/BE/TreeLogic/TreePlace")]
public class BE_TreePlace : MonoBehaviour {
	
	public Transform TS;
	
	public Transform CS;
	
	public bool FreeMove;
	
	public float Rotation;
	
	public Vector3 LookTarget;
	
	public float Angle
	{
		get 
		{
			var tsPos = TS.position;
			return MathHelper.WrapAngle(Mathf.Atan2(tsPos.z, tsPos.x) * Mathf.Rad2Deg);
		}
		
		set
		{
			float angle = value; 
			
			// Taken before the move so the look target turns by the same amount.
			float angleDiff = Angle - angle;
			
			// angle is the new angle of the TreePlace
			
			float dist = Distance;
			
			// Reposition
			TS.position = new Vector3(dist * Mathf.Cos(angle * Mathf.Deg2Rad), TS.position.y, dist * Mathf.Sin(angle * Mathf.Deg2Rad));
			
			// look target is in polar coordinates,
			// so we just have to make the polar distance difference
			// between two points, it will apply to the angle value
			// of the look target
			
			Transform lookTar = new GameObject("tmp looktarget").transform;
			
			lookTar.position = this.LookTarget;
			
			// Turns the look target around the tree axis by angleDiff to keep its relation to the
			// object.
			lookTar.RotateAround(Vector3.zero, Vector3.up, angleDiff);
			
			this.LookTarget = lookTar.position;
			
			// The temporary object exists only for the rotation and is destroyed at once, also in
			// edit mode.
			DestroyImmediate(lookTar.gameObject);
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
			// The look target moves by the same height change, so the object keeps its aim.
			float dist = TS.position.y - value;
			TS.position = new Vector3(TS.position.x, value, TS.position.z);
			LookTarget = new Vector3(LookTarget.x, LookTarget.y - dist, LookTarget.z);
		}
	}
	
	public float Distance = 1;
	
	void Awake ()
	{
		TryLinking();
		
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
			var scriptCs = GetComponentInChildren<BE_CollisionSpace>();
			if (scriptCs != null)
			{
				CS = scriptCs.transform;
			}
			else
				CS = transform;
		}
	}
	
	public void ResetLookTarget()
	{
		// Angle points to the x+ axis and goes clockwise
		
		float newdist = BE_World.Instance.HeroDistance * 2.5f;
		float thisangle = Angle;
		
		LookTarget = new Vector3(newdist * Mathf.Cos(thisangle * Mathf.Deg2Rad), TS.position.y, newdist * Mathf.Sin(thisangle * Mathf.Deg2Rad));
	}
}
