/*
 * Releasing Space deactivates the Info object's GameObject.
 */
using UnityEngine;

public class HideInfo : MonoBehaviour {
	public Transform Info;

	void Update () {
		if (Input.GetKeyUp(KeyCode.Space)) {
			Info.gameObject.SetActive(false);
		}
	}
}
