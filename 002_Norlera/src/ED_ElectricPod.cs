/*
 * Electric hazard that is switched on or off. On shows the ON child models, pre-simulates and
 * plays the particles, and enables the trigger and the sound; Off reverses this and clears the
 * particles. While the trigger is on, touching a Body starts the player's electric ragdoll, and
 * touching an Enemy kills that enemy.
 */
using UnityEngine;
using System.Collections.Generic;

public class ED_ElectricPod : MonoBehaviour
{
	List<GameObject> m_GoOn;
	List<GameObject> m_GoOff;
	ParticleSystem[] m_PS;
	bool m_IsOn = false;

	void Awake()
	{
		m_GoOn = new List<GameObject>();
		m_GoOff = new List<GameObject>();
		ED_Controller.Instance.ResetLevelEvent += ResetLevelHandler;

		// Each child must exist under exactly this name; if one is missing, FindChild yields null
		// and reading .gameObject throws.
		m_GoOn.Add(transform.FindChild("ed_ElectricPod_UP_ON").gameObject);
		m_GoOn.Add(transform.FindChild("ed_ElectricPod_DOWN_ON").gameObject);
		m_GoOff.Add(transform.FindChild("ed_ElectricPod_UP_OFF").gameObject);
		m_GoOff.Add(transform.FindChild("ed_ElectricPod_DOWN_OFF").gameObject);
		m_PS = GetComponentsInChildren<ParticleSystem>();
	}


	public bool IsOn { get { return m_IsOn; } }

	public void On()
	{
		m_IsOn = true;
		ShowWarn();
		foreach (ParticleSystem ps in m_PS)
		{
			// Simulating half a second first makes the effect appear already running, not starting
			// from empty.
			ps.Simulate(0.5f);
			ps.Play();
		}
		collider.enabled = true;
		audio.Play();
	}

	public void Off()
	{
		m_IsOn = false;
		HideWarn();
		foreach (ParticleSystem ps in m_PS)
		{
			ps.Stop();
			ps.Clear();
		}
		collider.enabled = false;
		audio.Stop();
	}

	public void Toggle()
	{
		if(IsOn)
		{
			Off();
		}
		else
		{
			On();
		}
	}

	/// <summary>
	/// Shows the ON models without enabling the collider, so ED_ElectricPodTiming can flash it as a
	/// harmless warning.
	/// </summary>
	public void ShowWarn()
	{
		foreach (GameObject go in m_GoOn)
		{
			go.SetActive(true);
		}
		foreach (GameObject go in m_GoOff)
		{
			go.SetActive(false);
		}
	}

	public void HideWarn()
	{
		foreach (GameObject go in m_GoOn)
		{
			go.SetActive(false);
		}
		foreach (GameObject go in m_GoOff)
		{
			go.SetActive(true);
		}
	}

	void ResetLevelHandler()
	{

	}

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Body")
		{
			ED_Controller.Instance.StartRagdoll(ED_ImpactTrigger.PartHit.Electric);
		}

		if (other.tag == "Enemy")
		{
			other.GetComponent<ED_Enemy>().StartDead();
		}
	}
}
