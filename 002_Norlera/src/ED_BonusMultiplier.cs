/*
 * Multiplier pickup: a "Player"-tagged collider with ED_ImpactTrigger adds a multiplier at this
 * pickup's x position, then the Pickup sound and particles play and the component disables itself.
 * Level reset re-enables it.
 */
using UnityEngine;

public class ED_BonusMultiplier : MonoBehaviour {

	public GameObject[] Visual;
	private ParticleSystem m_PSPickup;

	void Awake() {
		ED_Controller.Instance.ResetLevelEvent += ResetLevelHandler;

		m_PSPickup = transform.FindChild("PSPickup").GetComponent<ParticleSystem>();
		m_PSPickup.Prewarm();
	}

	void OnTriggerEnter(Collider other) {
		if (enabled && other.tag == "Player") {
			ED_ImpactTrigger impact = other.GetComponent<ED_ImpactTrigger>();
			if (impact != null) {
				ED_Controller.Instance.AddMultiplier(transform.position.x);
				ED_AudioManager.Instance.Pickup.AS.Play();
				m_PSPickup.Play();
				enabled = false;
			}
		}
	}

	void ResetLevelHandler() {
		enabled = true;
	}

	/// <summary>
	/// Visual objects and the collider follow the enabled flag, so setting enabled is the single
	/// switch for the pickup's state.
	/// </summary>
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
