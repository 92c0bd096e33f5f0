using UnityEngine;
using Norlera.Controller;

[ExecuteInEditMode()]
[AddComponentMenu("Custom/BE/TreeLogic/CollisionSpace")]
public class BE_CollisionSpace : MonoBehaviour {

	public Transform TreeSpace;
	
	void Awake () {
		
		if (TreeSpace == null)
		{
			// Falls back to a sibling named TS under the same parent, so the parent must exist.
			var goTS = transform.parent.FindChild("TS");
			TreeSpace = goTS;
		}	
	}
	
	void Start () {
		
		// Setup layers
		SetCol2DLayer(gameObject);
		
		for (int i = 0; i < transform.childCount; i++)
		{
			SetCol2DLayer(transform.GetChild(i).gameObject);
		}
		
		UpdatePosition();
	}

	public void UpdatePosition()
	{
		TSToCSPosition(TreeSpace, transform);
	}

	// Set a game object's layer to Colliders2D
	void SetCol2DLayer(GameObject go)
	{
		// All colliders in this object and its direct children go to layer 8; grandchildren are
		// not changed.
		if (go.layer != 8)
			go.layer = 8;
	}
	
	public static void TSToCSPosition(Transform ts, Transform result)
	{
		var tsPos = ts.position;

		// Angle of TS in World Space
		float tsAngle = MathHelper.WrapAngle(Mathf.Atan2(tsPos.z, tsPos.x) * Mathf.Rad2Deg);
		
		var tsPos2 = new Vector3(tsPos.x, 0, tsPos.z);
		float tsDistance = tsPos2.magnitude;
		
		// X position of the CS
		float csX = MathHelper.AngleToPosition(tsAngle, BE_World.Instance.Circumference);
		
		// Y position of the CS
		result.position = new Vector3(csX, tsPos.y, BE_World.Instance.HeroDistance - tsDistance);
		
		// Set rotation
		result.rotation = ts.rotation;
		// Turns the flat copy so its facing matches the tangent of the ring at that angle.
		result.Rotate(0, MathHelper.WrapAngle(tsAngle + 90), 0);
		
	}
}
