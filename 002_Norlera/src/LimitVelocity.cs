using UnityEngine;

/// <summary>
/// Caps the downward speed of the rigidbody on this object at MaxFallspeed.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class LimitVelocity : MonoBehaviour
{
	public float MaxFallspeed = 10f;


	private void FixedUpdate()
	{
		Vector3 velocity = rigidbody.velocity;
		if( velocity.y < -MaxFallspeed ) {
			rigidbody.velocity = new Vector3( velocity.x, -MaxFallspeed, velocity.z );
		}
	}
}
