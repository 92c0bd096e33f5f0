/*
 * When the sibling countdown finishes, this wakes BE_Twiggy and hides its own object.
 */
using UnityEngine;

[RequireComponent(typeof(BE_UICountDown))]
public class BE_StartTwiggyOnCountdown: MonoBehaviour {
	
	// Variables
	
	private BE_UICountDown m_CountDown;
	
	// Lifecycle
	
	void Awake() {
		m_CountDown = GetComponent<BE_UICountDown>();
		m_CountDown.FinishedEvent += () => {
			BE_Twiggy.Instance.WakeUp();
			gameObject.SetActive(false);
		};
	}

}
