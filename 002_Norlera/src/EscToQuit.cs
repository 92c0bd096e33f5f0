/*
 * Quits the application when Escape is released.
 */
using UnityEngine;

public class EscToQuit : MonoBehaviour {
	void Update () {
		if (Input.GetKeyUp(KeyCode.Escape)) {
			Application.Quit();
		}
	}
}
