/*
 * Speed pickup: a "Player"-tagged collider with ED_ImpactTrigger triggers a speed-up, plays the
 * Pickup sound and particles, and disables the component, which hides its visuals and collider
 * until the level reset re-enables it.
 */
using UnityEngine;

public class ED_BonusSpeed : MonoBehaviour {

	public GameObject[] Visual;
	/// <summary>
	/// Velocity and Duration are passed unchanged to ED_Controller.SpeedUp on pickup.
	/// </summary>
	public float Velocity = 5f;
	public float Duration = 3f;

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
				ED_Controller.Instance.SpeedUp(Velocity, Duration);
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
