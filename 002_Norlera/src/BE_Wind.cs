/*
 * Applies wind by setting global gravity's X to BaseWind on wake. On destroy, X is set back to
 * zero; in both cases Z is set to zero and Y is kept.
 */
using UnityEngine;

[AddComponentMenu("Custom/BE/Wind")]
public class BE_Wind : MonoBehaviour {
	public float BaseWind;

	// Use this for initialization
	void Awake () {
		Physics.gravity = new Vector3(BaseWind, Physics.gravity.y, 0);
	}
	
	void OnDestroy() {
		Physics.gravity = new Vector3(0, Physics.gravity.y, 0);
	}
}
