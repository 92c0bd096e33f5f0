/*
 * Sets a 1024×640 full-screen resolution on start, and Update does nothing.
 */
using UnityEngine;

public class Test_Resolution : MonoBehaviour {
	void Start () {
		Screen.SetResolution(1024, 640, true);
	}

	void Update () {
	
	}
}
