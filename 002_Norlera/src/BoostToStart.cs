/*
 * Releasing Space wakes the BE_Twiggy singleton.
 */
using UnityEngine;

public class BoostToStart : MonoBehaviour {
	void Update() {
		if (Input.GetKeyUp(KeyCode.Space)) {
			BE_Twiggy.Instance.WakeUp();
		}
	}
}
