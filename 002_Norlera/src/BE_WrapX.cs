/*
 * Each physics step, if the object's X lies outside 0 to Circumference, it is wrapped back into
 * that range by moving the rigidbody, so objects stay on the unrolled circle.
 */
using UnityEngine;

[AddComponentMenu("Custom/BE/WrapX")]
public class BE_WrapX : MonoBehaviour {
	
	void Awake () {
	}
	
	void FixedUpdate () {
		
		// WrapX logic is here
		if (transform.position.x > BE_World.Instance.Circumference
				|| transform.position.x < 0)
		{
			float newX = MathHelper.WrapFloat(transform.position.x, BE_World.Instance.Circumference, true);
			
			rigidbody.MovePosition(new Vector3(newX, transform.position.y, transform.position.z));
		}

	}
}
