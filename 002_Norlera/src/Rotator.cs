using UnityEngine;

/// <summary>
/// Spins its object every frame by RotationSpeed (Euler degrees per second, local space).
/// </summary>
public class Rotator : MonoBehaviour
{
	public Vector3 RotationSpeed;

	void Update()
	{
		transform.Rotate(RotationSpeed * Time.deltaTime, Space.Self);
	}
}
