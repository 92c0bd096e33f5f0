/*
 * Each frame writes the velocity of the character's collision-space rigidbody, followed by VEL,
 * into a label.
 */
using UnityEngine;

[AddComponentMenu("Custom/BE/Debug/UIDebug")]
public class BE_UIDebug : MonoBehaviour
{
	public UILabel LabelVelocity;
	public UILabel LabelTilt;
	
	void Update()
	{
		LabelVelocity.text = BE_Twiggy.Instance.CS.rigidbody.velocity.ToString() + " VEL";
	}
}
