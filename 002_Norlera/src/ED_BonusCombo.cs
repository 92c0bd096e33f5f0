/*
 * Combo pickup: when a "Player"-tagged collider carrying ED_ImpactTrigger enters, it fills the
 * combo, plays the Pickup sound and particles, then disables itself. Enabled state drives
 * visibility and collider, and the level-reset event switches it back on.
 */
using UnityEngine;

public class ED_BonusCombo : MonoBehaviour {

	public GameObject[] Visual;
	private ParticleSystem m_PSPickup;

	void Awake() {
		ED_Controller.Instance.ResetLevelEvent += ResetLevelHandler;

		m_PSPickup = transform.FindChild("PSPickup").GetComponent<ParticleSystem>();
		m_PSPickup.Prewarm();
	}

	void OnTriggerEnter(Collider other) {
		// The enabled test ignores trigger calls that arrive after the pickup is already spent.
		if (enabled && other.tag == "Player") {
			ED_ImpactTrigger impact = other.GetComponent<ED_ImpactTrigger>();
			if (impact != null) {
				ED_Controller.Instance.FillCombo();
				ED_AudioManager.Instance.Pickup.AS.Play();
				m_PSPickup.Play();
				enabled = false;
			}
		}
	}

	void ResetLevelHandler() {
		enabled = true;
	}

	void OnEnable() {
		foreach (GameObject go in Visual) {
			go.SetActive(true);
		}
		collider.enabled = true;
	}

	void OnDisable() {
		foreach (GameObject go in Visual) {
			go.SetActive(false);
		}
		collider.enabled = false;
	}
}
