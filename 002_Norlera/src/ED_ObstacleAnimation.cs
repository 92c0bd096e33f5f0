/*
 * Plays a child animation and a bush-hit sound when a Player-tagged collider that carries
 * ED_ImpactTrigger enters the child collider, relayed through a TriggerUpwards component added in
 * Awake.
 */
using UnityEngine;

public class ED_ObstacleAnimation : MonoBehaviour {

	Animation m_Animation;
	
	void Awake(){
		m_Animation = GetComponentInChildren<Animation>();
		Collider collider = GetComponentInChildren<Collider>();
		collider.gameObject.AddComponent<TriggerUpwards>().OnTriggerEnterEvent += TriggerEnterHandler;
	}
	
	void TriggerEnterHandler (object sender, Collider other) {
		if (other.tag == "Player"){
			ED_ImpactTrigger impactTrigger = other.GetComponent<ED_ImpactTrigger>();
			if (impactTrigger != null){
                ED_AudioManager.Instance.HitBush.AS.Play();
				m_Animation.Play();
			}
		}
	}

}
