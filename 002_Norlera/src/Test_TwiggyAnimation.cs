/*
 * Test rig for an animated character. Start sets a looping fly on layer 0, a one-shot hit on layer
 * 1 and a half-weight, clamped legs pose on layer 2. J, K and L cross-fade to hit, fly and legs,
 * and S stops everything.
 */
using UnityEngine;

public class Test_TwiggyAnimation : MonoBehaviour {
	public Transform EyeLidTop;
	public Vector3   EyeLidRot;

	public float Angle = 0.5f;

	void Start () {
		animation.Stop();
		animation["fly"].wrapMode = WrapMode.Loop;
		animation["fly"].layer = 0;
		animation.Play("fly");
		animation["legs"].wrapMode = WrapMode.ClampForever;
		animation["legs"].enabled = true;
		animation["legs"].weight = 0.5f;
		animation["legs"].layer = 2;
		animation["hit"].wrapMode = WrapMode.Once;
		animation["hit"].layer = 1;
	}
	
	void FixedUpdate () {
		// Setting normalized time every physics step pins the legs pose; an Angle of 0.5 holds the
		// clip at its midpoint.
		animation["legs"].normalizedTime = Angle;
	}

	void Update () {
		// The eyelid rotation is forced only while hit is not playing.
		if (!animation.IsPlaying("hit")) {
			EyeLidTop.localRotation = Quaternion.Euler(EyeLidRot);
		}
		
		if (Input.GetKeyUp(KeyCode.J)) {
			animation.CrossFade("hit");
		}
		
		if (Input.GetKeyUp(KeyCode.K)) {
			animation.CrossFade("fly");
		}
		
		
		if (Input.GetKeyUp(KeyCode.L)) {
			animation.CrossFade("legs");
		}
		
		
		if (Input.GetKeyUp(KeyCode.S)) {
			animation.Stop();
		}
	}
}
