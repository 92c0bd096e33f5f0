/*
 * Asks Unity to compensate sensor readings for screen orientation, set once on Awake.
 */
using UnityEngine;

public class AccelerometerFix : MonoBehaviour {
	void Awake () {
		Input.compensateSensors = true;
	}
}
