/*
 * A trigger volume that moves a set of bridges when a "Body"-tagged collider passes through. Up
 * and Down act on entry only, while UpStay and DownStay undo that on exit, so the bridges hold the
 * state only while the body is inside. Level reset snaps each bridge to StartsUp without
 * animating.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]

public class ED_BridgeTrigger : MonoBehaviour {

	public enum BehaviourType {
		Up,
		Down,
		UpStay,
		DownStay
	}

	public BehaviourType Type;
	public ED_Bridge[] Bridges;
	public bool StartsUp = true;

	void Awake () {
		ED_Controller.Instance.ResetLevelEvent += ResetLevelHandler;
	}

	void ResetLevelHandler () {
		foreach (ED_Bridge bridge in Bridges) {
			if (StartsUp) {
				bridge.FreezeUp();
			}
			else {
				bridge.FreezeDown();
			}
		}
	}

	void OnTriggerEnter (Collider other) {
		if (other.tag == "Body") {
			switch (Type) {
				case BehaviourType.Up:
				case BehaviourType.UpStay:
					foreach (ED_Bridge bridge in Bridges) {
						bridge.Up();
					}
					break;
				case BehaviourType.Down:
				case BehaviourType.DownStay:
					foreach (ED_Bridge bridge in Bridges) {
						bridge.Down();
					}
					break;
			}
		}
	}

	void OnTriggerExit (Collider other) {
		if (other.tag == "Body") {
			switch (Type) {
				case BehaviourType.UpStay:
					foreach (ED_Bridge bridge in Bridges) {
						bridge.Down();
					}
					break;
				case BehaviourType.DownStay:
					foreach (ED_Bridge bridge in Bridges) {
						bridge.Up();
					}
					break;
			}
		}
	}
}
