/*
 * Makes a collectible fly to the hero when the body enters one of its child triggers, then reports
 * the pickup, plays a particle and deactivates itself.
 */
using System;
using UnityEngine;

[AddComponentMenu("Custom/BE/Pickup")]
public class BE_Pickup : MonoBehaviour 
{
	public float ApproachDuration = 0.2f;

	public Transform TS;
	public Transform CS;

	private bool m_MovingTowards;
	private float m_LerpVal;
	private Vector3 m_LerpStart;
	
	public event Action MoveTowardsStartedEvent = () => {};

//--------------------------------------------------
	void Start()
	{
		m_MovingTowards = false;
		TriggerUpwards[] tups = transform.GetComponentsInChildren<TriggerUpwards>();
		foreach (TriggerUpwards tup in tups)
		{
			// Removing the handler before adding it keeps a single subscription per child trigger.
			tup.OnTriggerEnterEvent -= OnChildTriggerEnter;
			tup.OnTriggerEnterEvent += OnChildTriggerEnter;
		}
	}

//--------------------------------------------------
	void OnChildTriggerEnter(object sender, Collider collider)
	{
		// Only a collider tagged Body starts the approach, and not once the hero is dead.
		if (collider.tag == "Body" && BE_Twiggy.Instance.CurrentState != BE_Twiggy.TwiggyState.Dead)
		{
			m_MovingTowards = true;
			m_LerpStart = TS.transform.position;
			MoveTowardsStartedEvent();
		}
	}

//--------------------------------------------------
	void Update()
	{
		if (m_MovingTowards)
		{
			// Progress reaches 1 after ApproachDuration seconds; e.g. 0.2 seconds is about 12
			// frames at 60 fps.
			m_LerpVal += Time.deltaTime / ApproachDuration;
				
			if (m_LerpVal >= 1.0f)
			{
				m_LerpVal = 0.0f;
				m_MovingTowards = false;
				Collect();
			}
			else
			{
				Vector3 p = BE_Twiggy.Instance.TS.position;
				// Aims 0.6 units below the hero's TS position, re-read every frame so the pickup
				// follows a moving hero; Coserp eases the blend.
				Vector3 offPos = new Vector3(p.x, p.y - 0.6f, p.z);

				TS.transform.position = Vector3.Lerp(m_LerpStart, offPos, Mathfx.Coserp(0, 1, m_LerpVal));
			}
		}
	}

//--------------------------------------------------
	private void Collect()
	{
		BE_Twiggy.Instance.OnPickup(name, TS.position);
		BE_PoolManager.Instance.SpawnOneShotParticle(BE_OneShotParticle.Pickup, TS.position);
		// Deactivating rather than destroying leaves the object in the scene.
		gameObject.SetActive(false);
	}
}
