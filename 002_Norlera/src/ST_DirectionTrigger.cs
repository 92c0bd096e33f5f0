/*
 * Pushes every ball-tagged rigidbody inside a relayed trigger along this object's backward axis on
 * each physics step. When the first ball enters, it switches to the alternate colour, starts the
 * particles and plays a sound; it stops the particles once the last ball leaves. Awake subscribes
 * to the enter and exit events, and OnEnable and OnDisable switch the trigger collider on and off.
 */
using UnityEngine;
using System.Collections.Generic;

public class ST_DirectionTrigger : MonoBehaviour
{
	public TriggerUpwards Trigger;
	private ST_ColorToggle m_ColorToggle;
	public ParticleSystem PS;
	public float ForceMultiplier = 80f;
	
	private List<Rigidbody> m_AffectedRigidbodies;
	
	void Awake()
	{
		m_ColorToggle = GetComponent<ST_ColorToggle>();
		m_AffectedRigidbodies = new List<Rigidbody>();
		Trigger.OnTriggerEnterEvent += HandleTriggerEnter;	
		Trigger.OnTriggerExitEvent += HandleTriggerExit;	
	}
	
	void OnEnable()
	{
		Trigger.collider.enabled = true;
		
		
	}
	void OnDisable()
	{
		Trigger.collider.enabled = false;
	}
	
	void FixedUpdate()
	{
		foreach (Rigidbody rb in m_AffectedRigidbodies)
		{
			// The force is applied on every fixed step for each list entry, so with the default
			// multiplier of 80 each ball gets 80 units opposite transform.forward per step.
			rb.AddForce(-transform.forward * ForceMultiplier);
		}
	}
	
	void HandleTriggerEnter(object sender, Collider other)
	{
		if (other.tag == "ST_Ball")
		{
			// Count is checked before Add, so the effects start only for the first ball in the
			// trigger.
			if (m_AffectedRigidbodies.Count == 0)
			{
				m_ColorToggle.SetColorToAlt(true);
				PS.Play(); 
				ST_AudioManager.Instance.ChangeDirection.AS.Play();
			}
			
			m_AffectedRigidbodies.Add(other.rigidbody);
		}
	}
	
	void HandleTriggerExit(object sender, Collider other)
	{
		if (other.tag == "ST_Ball")
		{
			m_ColorToggle.SetColorToAlt(false);
			
			m_AffectedRigidbodies.Remove(other.rigidbody);
			
			if (m_AffectedRigidbodies.Count == 0)
			{
				PS.Stop();
			}
		}
	}
}
