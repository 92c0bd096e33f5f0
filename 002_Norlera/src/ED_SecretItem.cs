/*
 * A collectible that reports its pickup to the controller when a Player-tagged collider with
 * ED_ImpactTrigger enters. It then plays a sound and particles and disables itself. OnDisable
 * hides the bonus and the collider until the level reset enables the item again.
 */
using UnityEngine;

public class ED_SecretItem : MonoBehaviour {
	ParticleSystem m_PSPickup;
    GameObject m_Bonus;

	void Awake(){
		ED_Controller.Instance.ResetLevelEvent += ResetLevelHandler;
		m_PSPickup = transform.FindChild("PSPickup").GetComponent<ParticleSystem>();
        m_Bonus = transform.FindChild("ED_Bonus").gameObject;
	}
	
	void OnTriggerEnter (Collider other) {
		if (this.enabled && other.tag == "Player"){			
			ED_ImpactTrigger impactTrigger = other.GetComponent<ED_ImpactTrigger>();
			if (impactTrigger != null){
				ED_Controller.Instance.SecretItemPickup(this);
				ED_AudioManager.Instance.Pickup.AS.Play();
				m_PSPickup.Play(true);
				this.enabled = false;
			}
		}	
	}
	
	void ResetLevelHandler () {
		this.enabled = true;
	}
	
	void OnEnable () {
        m_Bonus.SetActive(true);
        collider.enabled = true;
	}
	
	void OnDisable () {
        m_Bonus.SetActive(false);
        collider.enabled = false;
	}
}
