/*
 * Holds collision tuning values and the latest collision and contact points for other components
 * to fill in and read; it has no behaviour of its own.
 */
using UnityEngine;


[AddComponentMenu("Custom/BE/CollisionData")]
public class BE_CollisionData : MonoBehaviour
{
	public CollisionUpwards CU;

	[HideInInspector]
	public Collision LastCollision;
	[HideInInspector]
	public ContactPoint LastCpBody;
	[HideInInspector]
	public ContactPoint LastCpPropeller;

	public float ImpulseMultiplier = 6.0f;
	public float DamageMultiplier = 5.0f;
	public float DamageMax = 15.0f;
	public bool CanStartBrokenEngine = true;
}
