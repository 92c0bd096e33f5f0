/*
 * On click, asks the player to walk to TapWalkTarget, which defaults to this object's own
 * transform.
 */
using UnityEngine;

public class TH_WalkTarget : MonoBehaviour {
	public Transform TapWalkTarget;

	void Awake () {
		if (TapWalkTarget == null) TapWalkTarget = transform;
	}

	private void OnClick () {
		if (!enabled) return;
		TH_Controller.Instance.Player.TryMoveTo(TapWalkTarget.position);
	}

	void OnEnable () {}
	void OnDisable () {}
}
