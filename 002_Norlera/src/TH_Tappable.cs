/*
 * Gives the localization key for a tapped item. Door items drop their five-character prefix, so
 * Door_Garden gives Garden; rewards use their controller's LclId, and the rest use the enum name.
 */
using UnityEngine;

public class TH_Tappable : MonoBehaviour {
	public TH_TapItem TapItem;
	public TH_SelectIcon Icon;

	public string GetLclKey () {
		switch (TapItem) {
			case TH_TapItem.Door_Garden:
			case TH_TapItem.Door_Kitchen:
			case TH_TapItem.Door_Basement:
			case TH_TapItem.Door_Living:
			case TH_TapItem.Door_Hall:
				return TapItem.ToString().Substring(5);
			case TH_TapItem.Reward:
				return GetComponent<TH_Reward>().GetController().LclId;
			default:
				return TapItem.ToString();
		}
	}

	void OnEnable () {}
	void OnDisable () {}
}
