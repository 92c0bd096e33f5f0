/*
 * Collectible gear: when a player impact trigger enters, it reports the pickup to ED_Controller,
 * plays sound and particles, and disables itself, which hides its visual and collider through
 * OnDisable. A level reset also disables it.
 */
using UnityEngine;

public class ED_Gear : MonoBehaviour 
{
	private ParticleSystem m_PSPickup;

	private GameObject m_Visual;

	private void Awake()
	{
		ED_Controller.Instance.ResetLevelEvent += ResetLevelHandler;

		m_PSPickup = transform.FindChild("PSPickup").GetComponent<ParticleSystem>();
		m_PSPickup.Prewarm();

		m_Visual = transform.FindChild("Visual").gameObject;
	}

	private void OnTriggerEnter(Collider other)
	{
		// Unity still delivers trigger messages to disabled scripts, so this guard prevents a
		// second pickup.
		if(enabled == false)
			return;

		if(other.tag == "Player")
		{
			var impactTrigger = other.GetComponent<ED_ImpactTrigger>();
			if(impactTrigger != null)
			{
				ED_Controller.Instance.GearPickup();
				ED_AudioManager.Instance.GearPickup.AS.Play();
				
				m_PSPickup.Play(true);

				enabled = false;
			}
		}
	}

	private void ResetLevelHandler()
	{
		enabled = false;
	}

	private void OnEnable()
	{
		m_Visual.SetActive(true);
		collider.enabled = true;
	}

	private void OnDisable()
	{
		m_Visual.SetActive(false);
		collider.enabled = false;
	}
}
