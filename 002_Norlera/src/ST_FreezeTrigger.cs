/*
 * Snaps ball-tagged objects onto FreezeTarget when they enter a relayed trigger, and releases
 * every captured ball when the component is disabled. When DisableRedFreeze is set, red balls are
 * skipped. Awake disables the component, so it does nothing until something sets enabled to true;
 * OnEnable then subscribes and empties the capture list.
 */
using UnityEngine;
using System.Collections.Generic;

public class ST_FreezeTrigger : MonoBehaviour
{
	public TriggerUpwards Trigger;
	public Transform FreezeTarget;
	public bool DisableRedFreeze = true;
	
	private List<ST_BallController> m_CapturedBalls;
	
	private ST_BallController m_Ball;
	
	void Awake()
	{
		m_CapturedBalls = new List<ST_BallController>();
		enabled = false;
	}
	
	void OnEnable()
	{
		Trigger.collider.enabled = true;
		
		// Removing the handler before adding it keeps a single subscription across repeated enable
		// cycles.
		Trigger.OnTriggerEnterEvent -= HandleTriggerEnter;
		Trigger.OnTriggerEnterEvent += HandleTriggerEnter;
		m_CapturedBalls.Clear();
	}
	
	void OnDisable()
	{
		LetGo();
		
		Trigger.collider.enabled = false;
		Trigger.OnTriggerEnterEvent -= HandleTriggerEnter;
	}
	
	void HandleTriggerEnter(object sender, Collider other)
	{
		if (other.tag == "ST_Ball")
		{
			if (!DisableRedFreeze || other.transform.parent.GetComponent<ST_BallType>().BallType != ST_PoolManager.ST_PoolTypeBalls.RedBall) 
			{
				ST_AudioManager.Instance.Stick.AS.Play();
				ST_BallController bc = other.GetComponent<ST_BallController>();
				if (bc.CurrentState != ST_BallController.State.Frozen)
				{
					m_CapturedBalls.Add(bc);
					bc.Freeze(FreezeTarget, ST_BallController.State.Frozen);
				}
			}
		}
	}
	
	public void LetGo()
	{
		for(int i = 0; i < m_CapturedBalls.Count; i++)
		{
			m_CapturedBalls[i].UnFreeze();
			// Entries are set to null rather than removed, and the Clear in OnEnable empties the
			// list.
			m_CapturedBalls[i] = null;
		}
	}
}
