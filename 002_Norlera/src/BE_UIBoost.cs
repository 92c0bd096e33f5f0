/*
 * Forwards press and release of the attached toggle button to the UI manager's boost handler.
 */
using Norlera.Controller;
using UnityEngine;

[RequireComponent (typeof(UIToggleButton))]
[AddComponentMenu ("Custom/BE/UI/Boost")]
public class BE_UIBoost : MonoBehaviour {
	private UIToggleButton m_Btn;

	// Use this for initialization
	void Awake () {
		m_Btn	= GetComponent<UIToggleButton> ();
	}
	
	void OnPress(bool pressed) {
		// A disabled button ignores presses.
		if (m_Btn.enabled) {
			BE_UIManager.Instance.OnBoostPressed (pressed);
		}
	}

}
