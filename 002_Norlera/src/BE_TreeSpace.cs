/*
 * Converts a collision-space transform back into tree space. Its X position along the
 * circumference becomes a polar angle, and its Z offsets the radius from HeroDistance.
 */
using UnityEngine;

[ExecuteInEditMode()]
[AddComponentMenu("Custom/BE/TreeLogic/TreeSpace")]
public class BE_TreeSpace : MonoBehaviour {
	
	public Transform CollisionSpace;
	
	public bool UpdateInEditor;
	
	void Start () {
		// Disabling in Start stops the empty Update; UpdatePosition still works when called
		// directly.
		enabled = false;
	}
	
	// This function converts the CollisionSpace transform
	// to correct position in TreeSpace
	public void UpdatePosition()
	{
		var csPos = CollisionSpace.position;
		
		float csAngle = MathHelper.PositionToAngle(csPos.x, BE_World.Instance.Circumference);
		float tsDist = BE_World.Instance.HeroDistance + csPos.z;
		
		transform.position = new Vector3(tsDist * Mathf.Cos(csAngle * Mathf.Deg2Rad), csPos.y, tsDist * Mathf.Sin(csAngle * Mathf.Deg2Rad));
		
		transform.rotation = CollisionSpace.rotation;
		transform.Rotate(0, MathHelper.WrapAngle(-csAngle - 90), 0);
	}
		
	void Update () {
	
	}
}
