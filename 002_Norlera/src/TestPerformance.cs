/*
 * Forces a 300 fps target and a 640×400 full-screen resolution, once in Awake and again in Start.
 */
using UnityEngine;

public class TestPerformance : MonoBehaviour {
	void Awake() {
		UpdateSettings();
	}

	void Start () {
		UpdateSettings();
	}

	private void UpdateSettings() {
		Application.targetFrameRate = 300;
		Screen.SetResolution(640, 400, true);
	}
}
