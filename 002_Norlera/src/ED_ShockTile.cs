/*
 * An electric hazard switched by On, Off or Toggle. Its collider, particles, sound and warning
 * visuals are active only while it is on. While on, a Body entering starts the electric ragdoll
 * and an Enemy entering is killed.
 */
using UnityEngine;

public class ED_ShockTile : MonoBehaviour {
	GameObject m_GoOn;
	GameObject m_GoOff;
	
	ParticleSystem m_PS;
	
	bool m_IsOn;

	void Awake(){
		ED_Controller.Instance.ResetLevelEvent += ResetLevelHandler;
		m_GoOn = transform.FindChild("ed_ShockTile_On").gameObject;
		m_GoOff = transform.FindChild("ed_ShockTile_Off").gameObject;
		m_PS = GetComponentInChildren<ParticleSystem>();
	}
	
	public bool IsOn{
		get {
			return m_IsOn;			
		}
	}
	
	public void On (){
		m_IsOn = true;
		ShowWarn();
		// Pre-simulating half a second makes the particles appear already running rather than
		// starting from empty.
		m_PS.Simulate(0.5f);
		m_PS.Play();
		collider.enabled = true;
		audio.Play();
	}
	
	public void Off (){
		m_IsOn = false;
		HideWarn();
		m_PS.Stop();
		// Clear removes particles still alive after Stop, so the effect vanishes at once.
		m_PS.Clear();
		collider.enabled = false;
		audio.Stop();
	}
	
	public void Toggle () {
		if(IsOn){
			Off();
		} else {
			On();
		}
	}
	
	public void ShowWarn () {
		m_GoOn.SetActive(true);
		m_GoOff.SetActive(false);
	}
	
	public void HideWarn() {
		m_GoOn.SetActive(false);
		m_GoOff.SetActive(true);
	}
	
	void ResetLevelHandler () {
		
	}
	
	void OnTriggerEnter (Collider other){

		if (other.tag == "Body"){
			ED_Controller.Instance.StartRagdoll(ED_ImpactTrigger.PartHit.Electric);
		}
		if (other.tag == "Enemy"){
			other.GetComponent<ED_Enemy>().StartDead();
		}
	}
}
