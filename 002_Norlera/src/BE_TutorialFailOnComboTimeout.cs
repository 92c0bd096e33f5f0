/*
 * Fails the current tutorial mission whenever the pickup manager reports a combo timeout.
 */
using UnityEngine;

public class BE_TutorialFailOnComboTimeout : MonoBehaviour {

	// Use this for initialization
	void Start () {
		BE_PickupManager.Instance.ComboTimeoutEvent += () =>
		{
			BE_TutorialManager.Instance.HandleMissionFailed();
		};
	}
}
