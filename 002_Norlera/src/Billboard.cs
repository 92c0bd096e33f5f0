/*
 * Each frame, turns the object to face the same way as the target camera, which defaults to the
 * main camera. It runs only while its renderer is visible. With StayOnYAxis set, it only turns
 * about the world up axis.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Custom/CommonComponents/Billboard")]
public class Billboard : MonoBehaviour {
	public Camera TargetCamera;
	
	/// <summary>
	/// If billboard should stay in Y axis (only Y rotation)
	/// </summary>
	public bool StayOnYAxis = false;

	void OnBecameVisible() {
		enabled = true;
	}
	
	void OnBecameInvisible() {
		enabled = false;
	}

	void Awake() {
		Link();
	}

	void Start () {
		// An object without a renderer gets no visibility callbacks, so it stays enabled.
		if (renderer == null) {
			enabled = true;
		}
		else {
			enabled = renderer.isVisible;
		}
	}

	void OnEnable () {
	
	}
	
	void Link () {
		if (TargetCamera == null) {
			TargetCamera = Camera.main;
		}
	}

	void Update() {
		// Subtracting the camera's backward vector puts the target one unit along the camera's
		// forward axis. The object then lines up with the view direction instead of pointing at
		// the camera.
		Vector3 lookPos = transform.position - TargetCamera.transform.rotation * Vector3.back;
		if (StayOnYAxis) {
			lookPos = new Vector3(lookPos.x, transform.position.y, lookPos.z);
			transform.LookAt(lookPos, Vector3.up);
		}
		else {
			transform.LookAt(lookPos, TargetCamera.transform.rotation * Vector3.up);
		}
	}
}
