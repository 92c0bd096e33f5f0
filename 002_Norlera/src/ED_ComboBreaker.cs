/*
 * Each time a "Body"-tagged collider enters, PSOn particles and the ComboBreaker sound play, and
 * ED_Controller breaks the combo.
 */
using UnityEngine;

public class ED_ComboBreaker : MonoBehaviour {

	private ParticleSystem m_PSOn;

	void Awake() {
		m_PSOn = transform.FindChild("PSOn").GetComponent<ParticleSystem>();
	}

	void OnTriggerEnter(Collider other) {
		if (other.tag == "Body") {
			m_PSOn.Play();
			ED_AudioManager.Instance.ComboBreaker.AS.Play();
			ED_Controller.Instance.BreakCombo();
		}
	}
}
